/*
 * Attack state: on entry it enables the attack hitbox object, plays the attack animation, stops
 * movement and turns toward the player. Exit disables the hitbox again.
 */
using UnityEngine;

public class EnemyAttackState : EnemyState
{

    public EnemyAttackState(Enemy _enemy, EnemyStateMachine _stateMachine, string _animName) : base(_enemy, _stateMachine, _animName)
    {

    }
    public override void Enter(object data = null)
    {
        base.Enter();


        enemy.attackHitboxObj.SetActive(true);
        enemy.animator.Play(animName);
        enemy.rb2d.linearVelocity = Vector2.zero;

        // Requires playerTransform to be assigned.
        enemy.FlipTowards(enemy.playerTransform.position);
    }
    public override void OnAnimationFinished()
    {
    }
    public override void Exit()
    {
        base.Exit();
        enemy.attackHitboxObj.SetActive(false);
    }
}

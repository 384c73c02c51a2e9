/*
 * Guard state: on entry it plays the guard animation, stops the rigidbody and logs. Nothing here
 * changes state.
 */
using UnityEngine;

public class EnemyGuardState : EnemyState
{
    public EnemyGuardState(Enemy _enemy, EnemyStateMachine _stateMachine, string _animName) : base(_enemy, _stateMachine, _animName)
    {

    }
    public override void Enter(object data = null)
    {
        base.Enter();
        enemy.animator.Play(animName);
        enemy.rb2d.linearVelocity = Vector2.zero;

        Debug.Log("进入防御状态 (GuardState)。");
    }
    public override void OnAnimationFinished()
    {

    }
    public override void Exit()
    {
        base.Exit();
        Debug.Log("退出防御状态 (GuardState)。");
    }
}

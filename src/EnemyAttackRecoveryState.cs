/*
 * Recovery state: on entry it plays its animation and stops the rigidbody. Nothing in this class
 * changes state, and it ignores the animation-finished event, so leaving it takes a ChangeState
 * call from elsewhere.
 */
using UnityEngine;

public class EnemyAttackRecoveryState : EnemyState
{
    public EnemyAttackRecoveryState(Enemy enemy, EnemyStateMachine stateMachine, string animName)
        : base(enemy, stateMachine, animName)
    {
    }

    //这个就是进入这个状态的初始化而已
    public override void Enter(object data = null)
    {
        base.Enter();

        enemy.animator.Play(animName);
        // Both velocity axes are zeroed, which cancels any vertical motion as well.
        enemy.rb2d.linearVelocity = Vector2.zero;
    }

    public override void Update()
    {
        base.Update();
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    public override void OnAnimationFinished()
    {
    }

    public override void Exit()
    {
        base.Exit();
    }
}

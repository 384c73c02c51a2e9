/*
 * Wind-up state: on entry it plays the wind-up animation, stops the rigidbody and logs. Nothing
 * here changes state, and the animation-finished event is ignored.
 */
using UnityEngine;

public class EnemyAttackWindupState : EnemyState
{
    public EnemyAttackWindupState(Enemy enemy, EnemyStateMachine stateMachine, string animName)
        : base(enemy, stateMachine, animName)
    {
    }

    //这个就是进入这个状态的初始化而已
    public override void Enter(object data = null)
    {
        base.Enter(); // 调用父类的 Enter

        enemy.animator.Play(animName);
        enemy.rb2d.linearVelocity = Vector2.zero;
        Debug.Log("进入攻击前摇状态。");
    }
    public override void OnAnimationFinished()
    {
    }

    public override void Exit()
    {
        base.Exit();
    }
}

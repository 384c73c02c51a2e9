/*
 * Dormant state that zeroes the enemy's velocity, makes its rigidbody kinematic and plays an
 * optional animation. It waits until the enemy reports the player detected, then hands over to the
 * idle state.
 */
using UnityEngine;

public class EnemyWaitState : EnemyState
{
    public EnemyWaitState(Enemy enemy, EnemyStateMachine stateMachine, string animName) : base(enemy, stateMachine, animName) { }

    public override void Enter(object data = null)
    {
        base.Enter();

        if (!string.IsNullOrEmpty(animName))
        {
            enemy.animator.Play(animName);
        }

        // Velocity is cleared before the body turns kinematic, so the body stops in place. Exit
        // makes the body non-kinematic again.
        enemy.rb2d.linearVelocity = Vector2.zero;
        enemy.rb2d.isKinematic = true;



    }

    public override void Update()
    {
        base.Update();
        // 每帧检查 Enemy 脚本是否探测到了玩家，这是我们的“唤醒”信号
        if (enemy.isPlayerDetected)
        {
            Debug.Log("<color=yellow>在WaitState中检测到玩家，BOSS苏醒！</color>");

            // 状态转换：切换到待机状态开始战斗。
            stateMachine.ChangeState(enemy.idleState);
        }
    }

    public override void FixedUpdate()
    {
        // 等待时物理也应该是静止的
    }

    public override void Exit()
    {
        base.Exit();
        enemy.rb2d.isKinematic = false;
    }
}

/*
 * Chase state. In each frame it returns to patrol once the player leaves detection range, and it
 * asks the combat component for an attack while the player is in the attack trigger. In each
 * physics step it steers toward the player at chaseSpeed and faces them. Exit zeroes velocity.
 */
using UnityEngine;

public class EnemyChaseState : EnemyState
{
    public EnemyChaseState(Enemy enemy, EnemyStateMachine stateMachine, string animName) : base(enemy, stateMachine, animName) { }

    public override void Enter(object data = null)
    {
        base.Enter();
        enemy.animator.Play(animName);
    }

    public override void Update()
    {
        base.Update();


        // The state is switched and the method returns, so no attack is requested in the same
        // frame.
        if (!enemy.isPlayerDetected)
        {
            stateMachine.ChangeState(enemy.patrolState);
            return;
        }


        if (enemy.isPlayerInAttackTrigger)
        {
            enemy.enemyCombat.PerformSmartAttack();
        }
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        // For example, a player 3 units right and 4 units up gives (0.6, 0.8). With chaseSpeed 8,
        // ModeID 999 moves at (4.8, 6.4), and other modes set x to 4.8 and keep the current y.
        Vector2 dir = (enemy.playerTransform.position - enemy.transform.position).normalized;

        // 判断是否为 Boss (ModeID == 999)
        if (enemy.enemyData.ModeID == 999)
        {
            // Boss 模式：使用 (x * 速度, y * 速度) 设置速度向量，实现上下追踪
            enemy.rb2d.linearVelocity = new Vector2(dir.x * enemy.enemyData.chaseSpeed, dir.y * enemy.enemyData.chaseSpeed);
        }
        else
        {
            // 普通模式：使用 (x * 速度, 刚体自身的y) 保持重力惯性，只在横向追踪
            enemy.rb2d.linearVelocity = new Vector2(dir.x * enemy.enemyData.chaseSpeed, enemy.rb2d.linearVelocity.y);
        }

        // 统一方向逻辑，调用封装后的 FlipTowards
        enemy.FlipTowards(enemy.playerTransform.position);
    }

    public override void Exit()
    {
        base.Exit();
        // Stops both axes so the next state starts from rest.
        enemy.rb2d.linearVelocity = Vector2.zero;
    }
}

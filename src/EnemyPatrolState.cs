/*
 * Patrol state. It walks horizontally between patrolPointA and patrolPointB, choosing the next
 * point on each entry. It switches to idle on reaching a point and to chase when the player is
 * detected. The idle state's timer later brings it back here, so the enemy alternates points with
 * a short pause at each one.
 */
using UnityEngine;


public class EnemyPatrolState : EnemyState
{

    public EnemyPatrolState(Enemy enemy, EnemyStateMachine stateMachine, string animName) : base(enemy, stateMachine, animName) { }

    // 进入巡逻状态时执行
    public override void Enter(object data = null)
    {
        base.Enter();

        enemy.animator.Play(animName);


        // Without both points it goes straight to idle, which sends it back here after its timer,
        // so the enemy cycles between the two states in place.
        if (enemy.patrolPointA == null || enemy.patrolPointB == null)
        {
            stateMachine.ChangeState(enemy.idleState);
            return;
        }


        // 初始化巡逻目标：如果当前没有目标或目标是 B 点，则设为 A 点
        if (enemy.currentTarget == null || enemy.currentTarget == enemy.patrolPointB)
        {
            // For example, with no target it heads to A first. On reaching A and re-entering, the
            // target is A, not B, so it switches to B, and then back to A.
            enemy.currentTarget = enemy.patrolPointA;
        }
        else
        {
            enemy.currentTarget = enemy.patrolPointB;
        }
    }

    // 每帧逻辑更新
    public override void Update()
    {
        base.Update();

        // While an attack runs, only the switch to chase is suppressed; FixedUpdate still moves
        // the enemy.
        if (enemy.enemyCombat.IsAttacking) return;

        // 逻辑优先级 1：如果发现玩家，立即切换到追踪状态
        if (enemy.isPlayerDetected)
        {
            stateMachine.ChangeState(enemy.chaseState);
        }


    }

    // 状态执行结束或切换时调用
    public override void Exit()
    {
        base.Exit();
        enemy.rb2d.linearVelocity = Vector2.zero;
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();

        if (enemy.currentTarget == null) return;

        Vector2 dir = (enemy.currentTarget.position - enemy.transform.position).normalized;
        // A patrolSpeed of zero or less falls back to chaseSpeed.
        float moveSpeed = enemy.enemyData.patrolSpeed > 0 ? enemy.enemyData.patrolSpeed : enemy.enemyData.chaseSpeed;
        // Only x is driven, and y is kept so gravity still acts.
        enemy.rb2d.linearVelocity = new Vector2(dir.x * moveSpeed, enemy.rb2d.linearVelocity.y);


        // 统一方向逻辑，调用封装后的方法
        enemy.FlipTowards(enemy.currentTarget.position);

        // Arrival uses a radius of 1 in the 2D distance, so vertical offset counts too. A point
        // level with the enemy is reached within 1 unit horizontally.
        if (Vector2.Distance(enemy.transform.position, enemy.currentTarget.position) < 1f)
        {
            stateMachine.ChangeState(enemy.idleState);
        }
    }


}

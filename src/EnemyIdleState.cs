/*
 * Idle state. It stops the enemy and picks a random wait. In ModeID 999 it starts the pattern on
 * the BossCombat component every frame. Other modes wait while an attack runs, chase once the
 * player is detected, and patrol when the wait runs out.
 */
using UnityEngine;

public class EnemyIdleState : EnemyState
{


    /// <summary>
    /// Seconds left before returning to patrol; it counts down only outside ModeID 999.
    /// </summary>
    private float idleTimer;
    public EnemyIdleState(Enemy enemy, EnemyStateMachine stateMachine, string animName) : base(enemy, stateMachine, animName) { }

    // 进入待机状态时执行
    public override void Enter(object data = null)
    {
        base.Enter();
        enemy.animator.Play(animName);
        if (enemy.enemyData.ModeID == 999)
        {
            enemy.attackHitboxObjAnimator.Play("Idle");
        }
        enemy.rb2d.linearVelocity = Vector2.zero; // 进入待机时完全停止水平移动
        // Float Random.Range gives a wait between 1 and 2 seconds.
        idleTimer = Random.Range(1f, 2f); // 随机待机时间，打破机械感
    }

    // 待机状态下的逻辑更新
    public override void Update()
    {
        base.Update();


        // 逻辑优先级 1：如果正在攻击中（由 EnemyCombat 控制），保持待机姿态，不干预状态机
        if (enemy.enemyCombat.IsAttacking && enemy.enemyData.ModeID != 999) return;


        // 逻辑优先级 2：如果发现玩家，切换到追踪状态
        if (enemy.isPlayerDetected && enemy.enemyData.ModeID != 999)
        {
            // Returning here skips the timer countdown for this frame.
            stateMachine.ChangeState(enemy.chaseState);
            return;
        }

        //进入boss发动技能状态
        if (enemy.enemyData.ModeID == 999)
        {
            // 强制转换为 BossCombat
            BossCombat boss = enemy.enemyCombat as BossCombat;
            // The combat component is cast to BossCombat, and nothing happens if it is another
            // type. The method returns before the timer code in every case, so ModeID 999 never
            // patrols from here.
            if (boss != null)
            {
                boss.StartBossPattern(); // 调用开始方法
            }
            return;
        }

        // 逻辑优先级 3：待机时间到，且没有玩家，回到巡逻状态
        idleTimer -= Time.deltaTime;
        // The timer goes below zero after the random 1–2 seconds pass while nothing else takes
        // priority.
        if (idleTimer < 0f && enemy.enemyData.ModeID != 999)
        {
            stateMachine.ChangeState(enemy.patrolState);
        }
    }

    public override void Exit()
    {
        base.Exit();
    }


}

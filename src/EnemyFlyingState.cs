/*
 * Flying state: in each physics step it moves straight toward currentTarget at chaseSpeed on both
 * axes and faces it. On arrival it stops, switches to idle and resets the hitbox animator.
 */
using UnityEngine;

public class EnemyFlyingState : EnemyState
{
    public EnemyFlyingState(Enemy _enemy, EnemyStateMachine _stateMachine, string _animName) : base(_enemy, _stateMachine, _animName)
    {

    }
    public override void Enter(object data = null)
    {
        base.Enter(data);
        enemy.animator.CrossFade(animName, 0f);
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        // With no target the state does nothing and the current velocity is left as it was.
        if (enemy.currentTarget == null) return;

        Vector2 dir = (enemy.currentTarget.position - enemy.transform.position).normalized;
        enemy.rb2d.linearVelocity = dir * enemy.enemyData.chaseSpeed;

        enemy.FlipTowards(enemy.currentTarget.position);

        // 到达点判定：如果进入到达半径，直接切换状态
        if (Vector2.Distance(enemy.currentTarget.position, enemy.transform.position) < 0.8f)
        {
            enemy.rb2d.linearVelocity = Vector2.zero;
            stateMachine.ChangeState(enemy.idleState);
            // Runs after the switch to idle and overrides the hitbox clip set by the idle state's
            // Enter.
            enemy.attackHitboxObjAnimator.Play("Idle");
        }
    }

    public override void Update()
    {
        base.Update();
    }
}

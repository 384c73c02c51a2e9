/*
 * Impact state: a charge toward currentTarget at 1.5 times chaseSpeed. On entry it plays the
 * charge animation and arms the hitbox with the first attack data of the skill named ImpactAtk. On
 * arrival it returns to idle, and Exit puts the hitbox animator back to its idle clip.
 */
using UnityEngine;

public class EnemyImpactState : EnemyState
{
    public EnemyImpactState(Enemy _enemy, EnemyStateMachine _stateMachine, string _animName) : base(_enemy, _stateMachine, _animName)
    {

    }
    public override void Enter(object data = null)
    {
        base.Enter(data);
        enemy.animator.Play(animName);//播放对应动图
        //设置攻击盒数值
        if (enemy.attackHitbox != null)
        {
            // The check is on attackHitbox, but the clip is played on attackHitboxObjAnimator, so
            // both must be set.
            enemy.attackHitboxObjAnimator.Play("Pen_middle");
            SkillData skill = enemy.enemyCombat.GetSkillByName("ImpactAtk");
            // When the skill is not found, the hitbox keeps whatever setup it last had.
            if (skill != null) enemy.attackHitbox.SetupAttack(enemy.gameObject, skill.attackDatas[0]);
        }
    }

    public override void Exit()
    {
        base.Exit();
        if (enemy.attackHitbox != null)
        {
            enemy.attackHitboxObjAnimator.Play("Pen_Idle");
        }

    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        if (enemy.currentTarget == null) return;

        Vector2 dir = (enemy.currentTarget.position - enemy.transform.position).normalized;
        // For example, with chaseSpeed 8 the speed is 12 along the direction to the target.
        enemy.rb2d.linearVelocity = dir * enemy.enemyData.chaseSpeed * 1.5f;
        enemy.FlipTowards(enemy.currentTarget.position);

        // 到达点判定：如果进入到达半径，直接切换状态
        if (Vector2.Distance(enemy.currentTarget.position, enemy.transform.position) < 0.8f)
        {
            enemy.rb2d.linearVelocity = Vector2.zero;
            stateMachine.ChangeState(enemy.idleState);
        }
    }
    public override void Update()
    {
        base.Update();
    }
}

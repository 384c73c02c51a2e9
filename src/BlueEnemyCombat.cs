/*
 * Gives this enemy a melee attack. AttackCoroutine is replaced so every skill, named Normal or
 * not, runs one sequence: enable the hitbox with the skill's first AttackData, hold the attack
 * state for the strike duration, then the recovery state. Unlike the base version it has no windup
 * state or wait. The hitbox is switched off by the base class cleanup after the sequence returns.
 */
using UnityEngine;
using System.Collections;

public class BlueEnemyCombat : BaseEnemyCombat
{
    protected override IEnumerator AttackCoroutine(SkillData skill)
    {
        // 检查传入的技能名称，如果是“Normal”，则执行普通攻击逻辑
        if (skill.skillName == "Normal")
        {
            yield return StartCoroutine(NormalAttackSequence(skill));
        }
        else
        {
            // 如果传入了未知的技能名，作为备用方案，依然执行普通攻击
            Debug.LogWarning("在 BlueEnemyCombat 中收到了未知的技能名称: " + skill.skillName + "，将执行默认攻击。");
            yield return StartCoroutine(NormalAttackSequence(skill));
        }
    }

    /// <summary>
    /// 处理蓝色敌人（近战）的标准攻击动作流程。
    /// </summary>
    private IEnumerator NormalAttackSequence(SkillData skill)
    {
        Debug.Log("我要进入普通攻击状态啦");
        if (enemy.attackHitbox != null)
        {
            enemy.attackHitbox.gameObject.SetActive(true);

            // 从传入的技能数据中获取第一个伤害包，并使用它来准备攻击
            if (skill.attackDatas != null && skill.attackDatas.Count > 0)
            {
                enemy.attackHitbox.SetupAttack(enemy.gameObject, skill.attackDatas[0]);
            }
            else
            {
                Debug.LogWarning($"技能 '{skill.skillName}' 没有配置任何AttackData！");
            }
        }

        enemy.stateMachine.ChangeState(enemy.attackState);
        yield return new WaitForSeconds(enemy.enemyData.attackStrikeDuration);

        enemy.stateMachine.ChangeState(enemy.attackRecoveryState);
        yield return new WaitForSeconds(enemy.enemyData.attackRecoveryDuration);
    }
}

/*
 * Red enemy combat in which every skill runs the same melee sequence. Names other than "Normal"
 * only add a warning to the log.
 */
using UnityEngine;
using System.Collections;

public class RedEnemyCombat : BaseEnemyCombat
{
    protected override IEnumerator AttackCoroutine(SkillData skill)
    {
        if (skill.skillName == "Normal")
        {
            yield return StartCoroutine(NormalAttackSequence(skill));
        }
        else
        {
            Debug.LogWarning($"在 {nameof(BlueEnemyCombat)} 中收到了未知的技能名称: {skill.skillName}，将执行默认攻击。");
            yield return StartCoroutine(NormalAttackSequence(skill));
        }
    }

    /// <summary>
    /// Arms the hitbox with the skill's first AttackData when there is one. It then holds the
    /// attack state for attackStrikeDuration and the recovery state for attackRecoveryDuration,
    /// finishing after both waits.
    /// </summary>
    private IEnumerator NormalAttackSequence(SkillData skill)
    {
        Debug.Log("我要进入普通攻击状态啦");
        // With no attackHitbox, the state changes and waits still run.
        if (enemy.attackHitbox != null)
        {
            enemy.attackHitbox.gameObject.SetActive(true);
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

/*
 * Green enemy attack logic. It dispatches a skill by name to coroutines that step the enemy's
 * state machine through timed phases, each timed by an enemyData duration. "Change" runs the mode
 * change and then a shot, and "Shoot" only shoots. Any other name falls back to a hitbox melee
 * sequence. Each chosen coroutine is awaited, so AttackCoroutine finishes only after the last wait
 * of its sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GreenEnemyCombat : BaseEnemyCombat
{
    protected override IEnumerator AttackCoroutine(SkillData skill)
    {
        switch (skill.skillName)
        {
            case "Change":
                yield return StartCoroutine(ChangingMode());
                yield return StartCoroutine(performShooting());
                break;
            case "Shoot":
                yield return StartCoroutine(performShooting());
                break;
            default:
                Debug.LogWarning($"在 {nameof(BlueEnemyCombat)} 中收到了未知的技能名称: {skill.skillName}，将执行默认攻击。");
                yield return StartCoroutine(NormalAttackSequence(skill));
                break;
        }
    }

    /// <summary>
    /// Runs the mode change as two consecutive states. The shot that follows in the "Change" case
    /// starts only after changeDuration + changeDownDuration seconds.
    /// </summary>
    private IEnumerator ChangingMode()
    {
        Debug.Log("I'm changing mode");
        enemy.stateMachine.ChangeState(enemy.changeModeState);

        yield return new WaitForSeconds(enemy.enemyData.changeDuration);
        enemy.stateMachine.ChangeState(enemy.ChangingDownState);
        yield return new WaitForSeconds(enemy.enemyData.changeDownDuration);
    }

    private IEnumerator performShooting()
    {
        Debug.Log("I'm shooting");
        enemy.stateMachine.ChangeState(enemy.shootBState);
        yield return new WaitForSeconds(enemy.enemyData.shootBeforeDuration);
        // The shot skill is picked by the current mode: a ModeID of 2 gives the name "S2". Find
        // returns the first entry in generates with that name, or null if none matches.
        string _skillName = "S" + enemy.enemyData.ModeID.ToString();
        SkillData _shootSkill = generates.Find(skill => skill.skillName == _skillName);
        Debug.Log($"skill name is {_shootSkill}");
        // One prefab is instantiated at ShootTrans. Every Tama on it or its children gets the same
        // first AttackData and a left or right direction taken from the enemy's facing.
        Tama[] TamaGenerateOBJs = Instantiate(_shootSkill.genenateOBJs, enemy.ShootTrans.position, Quaternion.identity).GetComponentsInChildren<Tama>();
        // 添加检查
        Debug.Log($"找到了 {TamaGenerateOBJs.Length} 个子弹需要初始化。");
        foreach (var item in TamaGenerateOBJs)
        {
            // If the skill has no AttackData, the bullets are spawned but GetInfo is never called
            // on them.
            if (_shootSkill.attackDatas != null && _shootSkill.attackDatas.Count > 0)
            {
                Vector2 _tamaShootDirection = enemy.isFacingRight ? Vector2.right : Vector2.left;
                item.GetInfo(this.gameObject, _shootSkill.attackDatas[0], _tamaShootDirection);
            }
        }
        // The shoot state is entered only after the bullets exist, and it is held for
        // shootDuration.
        enemy.stateMachine.ChangeState(enemy.shootState);
        yield return new WaitForSeconds(enemy.enemyData.shootDuration);
    }


    /// <summary>
    /// Fallback melee. It enables the hitbox and arms it with the skill's first AttackData if there
    /// is one, then holds the attack and recovery states for their enemyData durations.
    /// </summary>
    private IEnumerator NormalAttackSequence(SkillData skill)
    {
        Debug.Log("我要进入普通攻击状态啦");
        // Without an attackHitbox, the state changes and waits still run but nothing is armed.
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

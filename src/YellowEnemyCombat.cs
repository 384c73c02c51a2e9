/*
 * Yellow enemy combat with a guard and a counter. Skills dispatch by name to melee, double-strike,
 * guard and counter coroutines. The guard saves the current defense in _defense, sets defense to
 * 0.8 and raises enemy.isGuarding for two seconds. TriggerCounterAttack called during a guard
 * clears the flag, interrupts the running sequence and starts the "Counter" skill, whose sequence
 * restores the saved defense. Without a "Counter" skill, the defense is restored immediately
 * instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class YellowEnemyCombat : BaseEnemyCombat
{
    /// <summary>
    /// Defense saved by GuardSequence before it is overridden; it holds a meaningful value only
    /// after a guard has started.
    /// </summary>
    private float _defense;
    public override void TriggerCounterAttack()
    {
        if (!enemy.isGuarding)
        {
            return;
        }


        // The flag is cleared first so that the still-running guard timer skips its own restore,
        // leaving that to the counter.
        enemy.isGuarding = false;

        SkillData counterSkill = skills.Find(s => s.skillName == "Counter");
        if (counterSkill != null)
        {
            // Stopping the current sequence lets the counter cut into whatever the enemy was
            // doing.
            if (currentAttackSequenceRoutine != null)
            {
                StopCoroutine(currentAttackSequenceRoutine);
            }

            // The counter bypasses normal skill selection, so its use time is recorded here
            // directly.
            lastSkillUseTime[counterSkill] = Time.time;
            currentAttackSequenceRoutine = StartCoroutine(ExecuteSkillSequence(counterSkill));
        }
        else
        {
            enemy.characterStats.defense = _defense; // 不反击也要把防御恢复
            Debug.LogWarning($"[{gameObject.name}] 尝试反击，但未在技能列表中找到名为 'Counter' 的SkillData！");
        }
    }
    protected override IEnumerator AttackCoroutine(SkillData skill)
    {
        switch (skill.skillName)
        {
            case "Normal":
                yield return StartCoroutine(NormalAttackSequence(skill));
                break;
            case "Double":
                yield return StartCoroutine(DoubleAttackSequence(skill));
                break;
            case "Guard":
                yield return StartCoroutine(GuardSequence());
                break;
            case "Counter":
                yield return StartCoroutine(CounterAttackSequence(skill));
                break;

            default:
                Debug.LogWarning($"未知的技能名称: {skill.skillName}，执行默认攻击。");
                yield return StartCoroutine(NormalAttackSequence(skill));
                break;
        }
    }
    private IEnumerator NormalAttackSequence(SkillData skill)
    {
        enemy.stateMachine.ChangeState(enemy.attackWindupState);
        yield return new WaitForSeconds(enemy.enemyData.attackWindupDuration);
        if (enemy.attackHitbox != null)
        {
            enemy.attackHitbox.gameObject.SetActive(true);
            // This indexes the first AttackData without a count check, so the skill needs at least
            // one entry.
            enemy.attackHitbox.SetupAttack(enemy.gameObject, skill.attackDatas[0]);
        }
        enemy.stateMachine.ChangeState(enemy.attackState);
        yield return new WaitForSeconds(enemy.enemyData.attackStrikeDuration);
        enemy.stateMachine.ChangeState(enemy.attackRecoveryState);
        yield return new WaitForSeconds(enemy.enemyData.attackRecoveryDuration);
    }

    /// <summary>
    /// Two strikes share one windup and one recovery, so total time is windup + 2 × strike +
    /// recovery; for example, 0.3 + 2 × 0.2 + 0.5 = 1.2 s.
    /// </summary>
    private IEnumerator DoubleAttackSequence(SkillData skill)
    {
        enemy.stateMachine.ChangeState(enemy.attackWindupState);
        yield return new WaitForSeconds(enemy.enemyData.attackWindupDuration);
        if (enemy.attackHitbox != null)
        {
            enemy.attackHitbox.gameObject.SetActive(true);
        }
        if (enemy.attackHitbox != null && skill.attackDatas.Count > 0)
        {
            enemy.attackHitbox.SetupAttack(enemy.gameObject, skill.attackDatas[0]);
        }
        enemy.stateMachine.ChangeState(enemy.attackState);
        yield return new WaitForSeconds(enemy.enemyData.attackStrikeDuration);

        // The second strike uses attackDatas[1] when present; otherwise the hitbox keeps the first
        // strike's data.
        if (enemy.attackHitbox != null && skill.attackDatas.Count > 1)
        {
            enemy.attackHitbox.SetupAttack(enemy.gameObject, skill.attackDatas[1]);
        }
        // Re-entering the attack state runs its Enter again for the second hit.
        enemy.stateMachine.ChangeState(enemy.attackState);
        yield return new WaitForSeconds(enemy.enemyData.attackStrikeDuration);

        enemy.stateMachine.ChangeState(enemy.attackRecoveryState);
        yield return new WaitForSeconds(enemy.enemyData.attackRecoveryDuration);
    }
    private IEnumerator GuardSequence()
    {
        enemy.stateMachine.ChangeState(enemy.guardState);
        enemy.isGuarding = true;
        _defense = enemy.characterStats.defense;
        // Defense becomes the fixed value 0.8 for the guard's duration rather than a value scaled
        // from the saved one.
        enemy.characterStats.defense = 0.8f;
        yield return new WaitForSeconds(2f);
        // If a counter already cleared the flag, the restore is left to the counter sequence.
        if (enemy.isGuarding)
        {
            enemy.isGuarding = false;
            enemy.characterStats.defense = _defense;
        }
    }
    private IEnumerator CounterAttackSequence(SkillData skill)
    {
        // Restores the pre-guard defense, since the guard timer skipped the restore once the flag
        // was cleared.
        if (_defense != enemy.characterStats.defense)
        {
            enemy.characterStats.defense = _defense;
        }

        if (enemy.attackHitbox != null)
        {
            enemy.attackHitbox.gameObject.SetActive(true);

            enemy.attackHitbox.SetupAttack(enemy.gameObject, skill.attackDatas[0]);
        }

        // There is no windup state here, so the counter strikes at once.
        enemy.stateMachine.ChangeState(enemy.attackState);


        yield return new WaitForSeconds(enemy.enemyData.attackStrikeDuration);


        enemy.stateMachine.ChangeState(enemy.attackRecoveryState);
        yield return new WaitForSeconds(enemy.enemyData.attackRecoveryDuration);

    }
}

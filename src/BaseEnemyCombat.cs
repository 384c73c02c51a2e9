/*
 * Runs the base enemy combat loop. PerformSmartAttack picks a random off-cooldown skill and starts
 * ExecuteSkillSequence. That moves the enemy into the skill's distance band, runs AttackCoroutine
 * (windup, spawn or hitbox, strike, recovery), then starts a one-second idle pause before chase.
 * currentAttackSequenceRoutine holds whichever of these is active, so IsAttacking stays true
 * through the pause and blocks new attacks. StopCombat and an approach aborted by losing the
 * player clear it. Subclasses override AttackCoroutine to change the attack itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

[RequireComponent(typeof(Enemy))]
public abstract class BaseEnemyCombat : MonoBehaviour
{
    protected Enemy enemy;
    protected Coroutine currentAttackSequenceRoutine;

    [Header("技能配置")]
    [Tooltip("将这个怪物拥有的所有SkillData资产拖到这里")]
    [SerializeField] protected List<SkillData> skills;
    [SerializeField] protected List<SkillData> generates;
    /// <summary>
    /// Time each skill was last chosen, keyed by asset, compared in ChooseBestSkill against that
    /// skill's cooldown.
    /// </summary>
    protected Dictionary<SkillData, float> lastSkillUseTime;

    public bool IsAttacking => currentAttackSequenceRoutine != null;

    protected virtual void Awake()
    {
        enemy = GetComponent<Enemy>();
        lastSkillUseTime = new Dictionary<SkillData, float>();
        foreach (var skill in skills)
        {
            // Seeding with minus the cooldown makes every skill ready from time zero: for cooldown
            // 3 the stored -3 plus 3 gives 0.
            if (skill != null) lastSkillUseTime[skill] = -skill.cooldown;
        }
    }

    public void PerformSmartAttack()
    {
        // Only one sequence runs at a time; calls during an attack or the post-attack pause do
        // nothing.
        if (currentAttackSequenceRoutine != null) return;
        SkillData skillToUse = ChooseBestSkill();
        if (skillToUse != null)
        {
            // The cooldown starts when the skill is chosen, before the approach, so a sequence
            // aborted because the player was lost still spends it.
            lastSkillUseTime[skillToUse] = Time.time;
            currentAttackSequenceRoutine = StartCoroutine(ExecuteSkillSequence(skillToUse));
        }
    }

    private SkillData ChooseBestSkill()
    {
        List<SkillData> availableSkills = new List<SkillData>();
        foreach (var skill in skills)
        {
            if (skill != null && Time.time >= lastSkillUseTime[skill] + skill.cooldown)
            {
                availableSkills.Add(skill);
            }
        }
        if (availableSkills.Count == 0) return null;
        // Integer Random.Range excludes the upper bound, so each ready skill is equally likely;
        // null means none is ready and no attack starts.
        return availableSkills[Random.Range(0, availableSkills.Count)];
    }

    protected IEnumerator ExecuteSkillSequence(SkillData skill)
    {
        var distance = Vector2.Distance(transform.position, enemy.playerTransform.position);

        // Keeps moving until distance lies between minimumRange and optimalRange; with 2 and 5, at
        // distance 7 it moves toward the player and at 1 it backs away.
        while (distance > skill.optimalRange || distance < skill.minimumRange)
        {
            if (!enemy.isPlayerDetected)
            {
                CleanupAfterAttackSequence(didAttack: false); // 玩家丢失时，中断并清理
                yield break;
            }
            float moveDirection = (distance > skill.optimalRange) ? 1f : -1f;
            Vector2 direction = (enemy.playerTransform.position - transform.position).normalized;
            // moveDirection flips the chase velocity, so the same normalized vector serves both
            // approach and retreat.
            enemy.rb2d.linearVelocity = direction * enemy.enemyData.chaseSpeed * moveDirection;
            enemy.FlipTowards(enemy.playerTransform.position);
            yield return null;
            distance = Vector2.Distance(transform.position, enemy.playerTransform.position);
        }
        enemy.rb2d.linearVelocity = Vector2.zero;

        // 攻击阶段
        yield return StartCoroutine(AttackCoroutine(skill));

        // 攻击完成时，执行正常清理
        CleanupAfterAttackSequence(didAttack: true);
    }

    protected virtual IEnumerator AttackCoroutine(SkillData skill)
    {
        enemy.stateMachine.ChangeState(enemy.attackWindupState);
        yield return new WaitForSeconds(enemy.enemyData.attackWindupDuration);
        enemy.stateMachine.ChangeState(enemy.attackState);

        // 【核心逻辑分离】
        // 检查是新的多重投射物，还是旧的单个投射物
        if (skill.projectilesToSpawn != null && skill.projectilesToSpawn.Count > 0)
        {
            // --- 新的多重投射物逻辑 ---
            Debug.Log("执行【新】的多重投射物逻辑: " + skill.skillName);
            // Each entry mirrors its x offset and its z rotation when facing left; an entry at
            // offset (1, 0.5) with rotation 30 spawns at (-1, 0.5) with rotation -30.
            foreach (var projectileInfo in skill.projectilesToSpawn)
            {
                Transform spawnBase = (enemy.ShootTrans != null) ? enemy.ShootTrans : transform;
                float horizontalFlip = enemy.isFacingRight ? 1f : -1f;
                Vector2 finalOffset = new Vector2(projectileInfo.offset.x * horizontalFlip, projectileInfo.offset.y);
                Vector3 spawnPosition = spawnBase.position + (Vector3)finalOffset;
                Quaternion spawnRotation = Quaternion.Euler(0, 0, enemy.isFacingRight ? projectileInfo.rotation : -projectileInfo.rotation);

                GameObject projectileObject = Instantiate(projectileInfo.prefab, spawnPosition, spawnRotation);
                Tama projectileScript = projectileObject.GetComponent<Tama>();

                if (projectileScript != null && skill.attackDatas.Count > 0)
                {
                    projectileScript.InitializeHoming(enemy.playerTransform, skill.attackDatas[0], enemy.gameObject); // 默认使用第一个伤害包
                }
            }
        }
        else if (skill.genenateOBJs != null)
        {
            // --- 旧的单个投射物逻辑 ---
            Debug.Log("执行【旧】的单个投射物逻辑: " + skill.skillName);
            Transform spawnPoint = (enemy.ShootTrans != null) ? enemy.ShootTrans : transform;
            Vector2 shootDirection = enemy.isFacingRight ? Vector2.right : Vector2.left;
            // Facing left turns the projectile 180 degrees around Y, mirroring it, while
            // shootDirection tells its script which way to travel.
            Quaternion rotation = enemy.isFacingRight ? Quaternion.identity : Quaternion.Euler(0, 180, 0);
            GameObject tamaObj = Instantiate(skill.genenateOBJs, spawnPoint.position, rotation);
            Tama tamaScript = tamaObj.GetComponent<Tama>();
            if (tamaScript != null && skill.attackDatas.Count > 0)
            {
                tamaScript.GetInfo(enemy.gameObject, skill.attackDatas[0], shootDirection);
            }
        }
        else
        {
            // --- 近战攻击逻辑 ---
            Debug.Log("执行近战逻辑: " + skill.skillName);
            if (enemy.attackHitbox != null)
            {
                // The hitbox stays active after this coroutine; CleanupAfterAttackSequence or
                // PostAttackPauseSequence switches it off.
                enemy.attackHitbox.gameObject.SetActive(true);
                if (skill.attackDatas != null && skill.attackDatas.Count > 0)
                {
                    enemy.attackHitbox.SetupAttack(enemy.gameObject, skill.attackDatas[0]);
                }
            }
        }

        yield return new WaitForSeconds(enemy.enemyData.attackStrikeDuration);
        enemy.stateMachine.ChangeState(enemy.attackRecoveryState);
        yield return new WaitForSeconds(enemy.enemyData.attackRecoveryDuration);
    }

    public virtual void TriggerCounterAttack() { }

    protected void CleanupAfterAttackSequence(bool didAttack)
    {
        if (currentAttackSequenceRoutine != null)
        {
            StopCoroutine(currentAttackSequenceRoutine);
        }

        if (didAttack)
        {
            // 使用新的协程，它会在连招结束后先停顿，再进入追击
            currentAttackSequenceRoutine = StartCoroutine(PostAttackPauseSequence());
        }
        else
        {
            // 如果是被中断的（没有成功攻击），则立即追击
            if (enemy.attackHitbox != null) enemy.attackHitbox.gameObject.SetActive(false);
            // Interrupted sequences skip the pause, so the handle is cleared at once and the next
            // PerformSmartAttack call can start a new attack.
            enemy.stateMachine.ChangeState(enemy.chaseState);
            currentAttackSequenceRoutine = null;
        }
    }

    private IEnumerator PostAttackPauseSequence()
    {
        // 1. 关闭上一次的近战判定
        if (enemy.attackHitbox != null) enemy.attackHitbox.gameObject.SetActive(false);

        // 2. 强制进入Idle状态
        enemy.stateMachine.ChangeState(enemy.idleState);

        // 3. 等待1秒
        yield return new WaitForSeconds(1f);

        // 4. 清理并切回追击状态
        currentAttackSequenceRoutine = null;
        // IsAttacking turns false here, one second after the attack, letting PerformSmartAttack
        // start again.
        enemy.stateMachine.ChangeState(enemy.chaseState);
    }

    public SkillData GetSkillByName(string skillName)
    {
        // Returns the first skill in the skills list with a matching name, or null when none
        // matches.
        return skills.FirstOrDefault(s => s.skillName == skillName);
    }

    // <summary>
    // 强制停止所有与战斗相关的行为，用于死亡等状态。
    // </summary>
    public void StopCombat()
    {
        // 强制停止所有正在进行的攻击序列（连同其中另起的攻击协程）
        if (currentAttackSequenceRoutine != null)
        {
            // Runs only while an attack is tracked, and also stops every other coroutine running
            // on this component.
            StopAllCoroutines();
            currentAttackSequenceRoutine = null;
        }

        // 确保攻击判定区域被关闭
        if (enemy.attackHitbox != null)
        {
            enemy.attackHitbox.gameObject.SetActive(false);
        }
    }
}

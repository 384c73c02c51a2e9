/*
 * Replaces the base random-skill loop with a fixed boss pattern. StartBossPattern launches
 * BossMainLoop, which repeats while health is above zero. Each pass flies to a random corner,
 * waits for the state machine to report idle and fires a ranged volley chosen by corner height. It
 * then either chases for two seconds and flies to the other top corner, or dashes to the other
 * bottom corner. The loop is stored in currentAttackSequenceRoutine, so IsAttacking is true while
 * it runs and a second start is ignored.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class BossCombat : BaseEnemyCombat
{
    private bool patternStarted = false;

    /// <summary>
    /// Hides the base method: calls through a BossCombat reference do nothing, while calls through
    /// a BaseEnemyCombat reference still run the random-skill attack.
    /// </summary>
    public new void PerformSmartAttack() { }

    public void StartBossPattern()
    {
        if (!IsAttacking)
        {
            currentAttackSequenceRoutine = StartCoroutine(BossMainLoop());
        }
    }

    private IEnumerator BossMainLoop()
    {
        Debug.Log("BOSS战斗循环开始！");

        while (enemy.characterStats.currentHealth > 0)
        {
            enemy.currentTarget = GetRandomCorner();
            enemy.stateMachine.ChangeState(enemy.flyingState);
            // Movement is left to the flying state; the loop resumes only once the state machine's
            // current state is idleState and otherwise waits indefinitely.
            yield return new WaitUntil(() => enemy.stateMachine.currentState == enemy.idleState);

            enemy.FlipTowards(enemy.playerTransform.position);
            yield return new WaitForSeconds(0.1f);

            Debug.Log($"已到达角落 {enemy.currentTarget.name}，准备远程攻击。");
            yield return StartCoroutine(PerformCustomRangedAttack());

            // The corner is captured because currentTarget is overwritten below with the next
            // destination.
            Transform currentCorner = enemy.currentTarget;
            if (IsAtTopCorner(currentCorner.position))
            {
                Debug.Log("在上方角落，准备追击玩家。");
                enemy.stateMachine.ChangeState(enemy.chaseState);
                if (enemy.attackHitboxObjAnimator != null) enemy.attackHitboxObjAnimator.Play("Pen_middle");
                yield return new WaitForSeconds(2.0f);
                // Top corners are A and B, and this picks whichever one the boss is not at; bottom
                // corners C and D are swapped the same way below.
                enemy.currentTarget = (currentCorner == enemy.flyingPointA) ? enemy.flyingPointB : enemy.flyingPointA;
                enemy.stateMachine.ChangeState(enemy.flyingState);
                yield return new WaitUntil(() => enemy.stateMachine.currentState == enemy.idleState);
            }
            else
            {
                Debug.Log("在下方角落，准备冲撞。");
                enemy.currentTarget = (currentCorner == enemy.flyingPointC) ? enemy.flyingPointD : enemy.flyingPointC;
                enemy.stateMachine.ChangeState(enemy.impactState);
                yield return new WaitUntil(() => enemy.stateMachine.currentState == enemy.idleState);

                Debug.Log("冲撞结束，停顿一下。");
                enemy.FlipTowards(enemy.playerTransform.position);
                yield return new WaitForSeconds(1.5f);
            }
        }
    }

    private IEnumerator PerformCustomRangedAttack()
    {
        // Uses the boss's actual position, so a corner target not reached within 0.8 units counts
        // as bottom and fires the radial volley.
        if (IsAtTopCorner(transform.position))
        {
            yield return StartCoroutine(ArcShotHomingSequence());
        }
        else
        {
            yield return StartCoroutine(RadialHomingShotSequence());
        }
    }

    private IEnumerator ArcShotHomingSequence()
    {
        SkillData rangedSkill = GetSkillByName("TopRanged");
        if (rangedSkill == null) { Debug.LogError("未找到名为 'TopRanged' 的技能数据！"); yield break; }

        // Integer range excludes 6, giving 1 to 5 bullets.
        int bulletCount = Random.Range(1, 6);
        float totalArcAngle = 90f;
        float spawnRadius = 1.5f;
        float fireInterval = 0.1f;

        if (enemy.attackHitboxObjAnimator != null) enemy.attackHitboxObjAnimator.CrossFade("Down", 0.1f);

        // 根据当前朝向决定扇形的前方
        Vector2 forwardDirection = enemy.isFacingRight ? Vector2.right : Vector2.left;

        for (int i = 0; i < bulletCount; i++)
        {
            float singleBulletAngle = 0f;
            if (bulletCount > 1)
            {
                // Spreads bullets evenly across the 90 degree arc: with 5 bullets the angles are
                // -45, -22.5, 0, 22.5 and 45. A single bullet stays at 0, which also avoids
                // dividing by zero.
                singleBulletAngle = -totalArcAngle / 2f + (totalArcAngle / (bulletCount - 1) * i);
            }

            Quaternion spawnRotation = Quaternion.Euler(0, 0, singleBulletAngle);
            // Rotating the facing direction keeps the fan in front of the boss on either side, 1.5
            // units from the shoot point.
            Vector3 rotatedOffset = spawnRotation * forwardDirection * spawnRadius;
            Vector3 spawnPosition = enemy.ShootTrans.position + rotatedOffset;

            // 右朝向是基准，只有在左朝向时才翻转贴图
            if (!enemy.isFacingRight)
            {
                // Applied after the offset is computed, so it turns only the bullet itself, not
                // its spawn position.
                spawnRotation *= Quaternion.Euler(0, 180, 0);
            }

            GameObject bulletObj = Instantiate(rangedSkill.genenateOBJs, spawnPosition, spawnRotation);
            Tama bulletScript = bulletObj.GetComponent<Tama>();
            if (bulletScript != null)
            {
                bulletScript.InitializeHoming(enemy.playerTransform, rangedSkill.attackDatas[0], enemy.gameObject);
            }

            yield return new WaitForSeconds(fireInterval);
        }

        if (enemy.attackHitboxObjAnimator != null) enemy.attackHitboxObjAnimator.CrossFade("Pen_Idle", 0.1f);
    }
    private IEnumerator RadialHomingShotSequence()
    {
        SkillData rangedSkill = GetSkillByName("BottomRanged");
        if (rangedSkill == null) { Debug.LogError("未找到名为 'BottomRanged' 的技能数据！"); yield break; }

        int bulletCount = 8;
        float spawnRadius = 2f;
        float fireInterval = 0.05f;

        if (enemy.attackHitboxObjAnimator != null) enemy.attackHitboxObjAnimator.CrossFade("Up", 0.1f);

        for (int i = 0; i < bulletCount; i++)
        {
            // Eight bullets 45 degrees apart cover a full circle from 0 to 315, each 2 units out
            // and spawned 0.05 seconds apart.
            float angle = i * 45f;
            Quaternion spawnRotation = Quaternion.Euler(0, 0, angle);
            Vector3 rotatedOffset = spawnRotation * Vector2.right * spawnRadius;
            Vector3 spawnPosition = enemy.ShootTrans.position + rotatedOffset;

            GameObject bulletObj = Instantiate(rangedSkill.genenateOBJs, spawnPosition, spawnRotation);
            Tama bulletScript = bulletObj.GetComponent<Tama>();
            if (bulletScript != null)
            {
                bulletScript.InitializeHoming(enemy.playerTransform, rangedSkill.attackDatas[0], enemy.gameObject);
            }

            yield return new WaitForSeconds(fireInterval);
        }

        if (enemy.attackHitboxObjAnimator != null) enemy.attackHitboxObjAnimator.CrossFade("Pen_Idle", 0.1f);
    }

    private Transform GetRandomCorner()
    {
        var corners = new[] { enemy.flyingPointA, enemy.flyingPointB, enemy.flyingPointC, enemy.flyingPointD }.ToList();
        // If any corner is unassigned, the boss's own transform is returned as the target.
        if (corners.Count == 0 || corners.Any(c => c == null)) { return transform; }
        return corners[Random.Range(0, corners.Count)];
    }

    private bool IsAtTopCorner(Vector3 pos)
    {
        if (enemy.flyingPointA == null || enemy.flyingPointB == null) return false;
        // A position counts as top only within 0.8 units of A or B; with either point unassigned
        // every position is treated as bottom.
        return (Vector3.Distance(pos, enemy.flyingPointA.position) < 0.8f || Vector3.Distance(pos, enemy.flyingPointB.position) < 0.8f);
    }
}

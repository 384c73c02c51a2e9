/*
 * A training dummy that shows its CharacterStats on UI, logs incoming hits and attacks on a fixed
 * timer. Awake subscribes HandleDamageTaken to stats.OnDamaged, and OnDestroy unsubscribes it.
 * Each hit resets the idle timer, updates the last-hit text and adds a line to a bounded log.
 * Update refreshes the stats line every frame and restores full health once autoResetTime passes
 * without a hit. Start resets the dummy and starts AttackRoutine only when both the hitbox object
 * and the attack data are set.
 */
using UnityEngine;
using TMPro; // 使用UGUI的文本
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(CharacterStats))]
[RequireComponent(typeof(Animator))]
public class TrainingDummy : MonoBehaviour
{
    [Header("核心组件引用")]
    [SerializeField] private CharacterStats stats;

    private SpriteRenderer rd;
    private Animator animator;

    [Header("UI 引用 (在Inspector中拖拽)")]
    [SerializeField] private TextMeshProUGUI statsText;
    [SerializeField] private TextMeshProUGUI lastHitInfoText;
    [SerializeField] private TextMeshProUGUI logText;
    [Header("日志设置")]
    [SerializeField] private int maxLogLines = 5;

    [Header("攻击逻辑 (在Inspector中配置)")]
    [Tooltip("定义沙包攻击的数据，需要从项目文件夹拖拽一个AttackData资产")]
    [SerializeField] private AttackData attackData;

    [Tooltip("将场景中的EnemyHitbox子对象拖到这里")]
    [SerializeField] private GameObject attackHitboxObject;

    [Tooltip("每隔多少秒攻击一次")]
    [SerializeField] private float attackInterval = 3.0f;

    [Header("自动重置设置")]
    [SerializeField] private float autoResetTime = 5f; // 停止受击多少秒后自动重置


    /// <summary>
    /// Holds at most maxLogLines entries, oldest first.
    /// </summary>
    private Queue<string> damageLog;
    private float timeSinceLastHit;

    private void Awake()
    {
        if (stats == null)
        {
            stats = GetComponent<CharacterStats>();
        }

        rd = GetComponent<SpriteRenderer>();

        animator = GetComponent<Animator>();

        // The queue must exist before Start calls ResetDummy, which clears it.
        damageLog = new Queue<string>();
        stats.OnDamaged += HandleDamageTaken;
    }

    private void Start()
    {
        ResetDummy();

        if (attackHitboxObject != null && attackData != null)
        {

            StartCoroutine(AttackRoutine());
        }
        else
        {
            Debug.LogError("沙包的攻击未配置！请在Inspector中设置Attack Data和Attack Hitbox Object。", this);
        }
    }

    private void Update()
    {
        // 持续更新属性显示
        if (statsText != null)
        {
            statsText.text = $"HP: {stats.currentHealth:F0} / {stats.maxHealth:F0} | DEF: {stats.defense:F0}";
        }

        // 自动重置计时器
        timeSinceLastHit += Time.deltaTime;
        // Resets only when the dummy is damaged, so a dummy at full health keeps counting without
        // resetting every frame.
        if (timeSinceLastHit >= autoResetTime && stats.currentHealth < stats.maxHealth)
        {
            ResetDummy();
        }
    }

    // 当收到伤害时，这个方法会被CharacterStats脚本调用
    private void HandleDamageTaken(DamageInfo info)
    {
        // 重置计时器
        timeSinceLastHit = 0f;

        // 计算本次实际受到的伤害
        float actualDamage = Mathf.Max(0, info.baseDamage * info.index - stats.defense);

        // 1. 触发受击闪白
        if (GameFeelManager.Instance != null)
        {
            GameFeelManager.Instance.TriggerHitFlash(rd);
        }

        // 2. 更新“最近一次受击信息”
        if (lastHitInfoText != null)
        {
            string hitInfo = $"<color=red>受到伤害: {actualDamage:F1}</color>\n" +
                             $"来源: {info.attacker.name}\n" +
                             $"技能: {info.attackName}\n";
            lastHitInfoText.text = hitInfo;
        }

        // 3. 添加到日志队列
        string logEntry = $"[{Time.time:F1}s] 受到来自[{info.attackName}]的 {actualDamage:F1} 点伤害。";
        AddToLog(logEntry);
    }

    private IEnumerator AttackRoutine()
    {
        while (true)
        {
            // 1. 让Hitbox知道自己的“主人”和“攻击数据”
            attackHitboxObject.GetComponent<AttackHitbox>().SetupAttack(this.gameObject, attackData);

            animator.SetTrigger("Attack");
            Debug.Log("沙包：已触发攻击动画！");

            yield return new WaitForSeconds(attackInterval);
        }
    }

    private void AddToLog(string entry)
    {
        // With maxLogLines 5, adding a sixth entry drops the oldest one first.
        if (damageLog.Count >= maxLogLines)
        {
            damageLog.Dequeue(); // 移除最旧的条目
        }
        damageLog.Enqueue(entry);

        if (logText != null)
        {
            // Joined oldest first, so the newest line sits at the bottom.
            logText.text = string.Join("\n", damageLog);
        }
    }

    public void ResetDummy()
    {
        // Health is restored by writing currentHealth directly; the idle timer restarts at the
        // same time.
        stats.currentHealth = stats.maxHealth;
        timeSinceLastHit = 0f;

        if (lastHitInfoText != null)
            lastHitInfoText.text = "等待攻击...";

        damageLog.Clear();
        if (logText != null)
            logText.text = "伤害日志";

        Debug.Log("沙包已重置。");
    }

    private void OnDestroy()
    {
        // 取消订阅，防止内存泄漏
        if (stats != null)
        {
            stats.OnDamaged -= HandleDamageTaken;
        }
    }
}

/*
 * Holds a character's health and reports hits and death through OnDamaged and OnDeath, leaving the
 * reactions to listeners.
 */
using UnityEngine;
using System;

public class CharacterStats : MonoBehaviour
{
    [Header("核心数值")]
    public float maxHealth = 100f;
    public float currentHealth;
    public float defense = 5f;

    // 不触发伤害计算，而是广播“伤害应用”事件
    public Action<DamageInfo> OnDamaged;
    public Action OnDeath;

    void Awake()
    {
        currentHealth = maxHealth;
    }

    // 这个函数由“枢纽”调用，而不是由AttackHitbox直接调用
    public void TakeDamage(float finalDamage, DamageInfo info)
    {
        // Once health is zero further hits are ignored, so repeated hits after death do not raise
        // OnDeath again.
        if (currentHealth <= 0) return;

        currentHealth -= finalDamage;
        currentHealth = Mathf.Max(0, currentHealth);

        // 广播事件，通知所有相关系统（如敌人AI、玩家脚本）做出反应
        // 将完整的info包传出去，这样接收者就知道伤害来自哪里
        OnDamaged?.Invoke(info);

        Debug.Log($"<color=purple>CharacterStats: {gameObject.name} 受伤事件已广播！</color>");

        // OnDamaged fires before OnDeath; 10 health hit for 15 clamps to 0, broadcasts the hit,
        // then dies.
        if (currentHealth <= 0)
        {
            Die();
        }
    }

    private void Die()
    {
        // 广播死亡事件
        OnDeath?.Invoke();
        // 具体的销毁逻辑可以在监听OnDeath事件的地方处理，比如Enemy脚本
    }
}

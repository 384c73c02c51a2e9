/*
 * Holds the last-awakened instance as a global entry point and turns a DamageInfo into health loss
 * and a knockback impulse on the target.
 */
using UnityEngine;

public class GameDamageManager : MonoBehaviour
{
    public static GameDamageManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    // 伤害枢纽：计算伤害，交给目标，再施加击退
    public void ProcessDamage(DamageInfo info)
    {
        // The index scales the base damage, so base 10 with index 2 gives 20; for a non-player
        // target the defense is then subtracted and clamped at zero, so 20 against defense 25
        // deals 0.
        float damage = info.baseDamage * info.index;

        PlayerStats playerStats = info.target.GetComponent<PlayerStats>();
        CharacterStats stats = info.target.GetComponent<CharacterStats>();
        if (playerStats != null)
        {
            playerStats.TakeDamage(damage); // 玩家自己扣除防御
        }
        else if (stats != null)
        {
            stats.TakeDamage(Mathf.Max(0, damage - stats.defense), info);
        }

        // 击退：从攻击者指向目标
        Rigidbody2D rb = info.target.GetComponent<Rigidbody2D>();
        // Knockback is applied even when the damage came to zero, and an attacker and target at
        // the same spot give a zero direction and so no push.
        if (rb != null)
        {
            Vector2 direction = ((Vector2)(info.target.transform.position - info.attacker.transform.position)).normalized;
            rb.AddForce(direction * info.knockbackForce, ForceMode2D.Impulse);
        }
    }
}

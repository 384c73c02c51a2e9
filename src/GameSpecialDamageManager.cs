/*
 * Reflects a perfectly parried hit: the info names the player as the attacker and the original
 * attacker as the target, and no knockback is applied.
 */
using UnityEngine;

public class GameSpecialDamageManager : MonoBehaviour
{
    public static GameSpecialDamageManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    // 完美格挡：攻击者直接承受伤害，无视防御
    public void ProcessPerfectParry(GameObject player, GameObject attacker, float damage)
    {
        DamageInfo info = new DamageInfo(player, attacker, damage, 0f, "PerfectParry");
        attacker.GetComponent<CharacterStats>().TakeDamage(damage, info);
    }
}

/*
 * Holds the player's attack setup and cooldown timers. Colour states set these timers to SkillCD
 * when a skill is used and test them before allowing it again. Hook hits go to Kani_teki's own
 * TakeDamage or through GameDamageManager.
 */
using UnityEngine;

public class PlayerCombat : MonoBehaviour
{
    public Transform firepoint;                 // 发射点
    public PlayerWireController hook;           // 钩锁
    public AttackHitbox normalAttackHitbox;     // 攻击判定
    public AttackData attackData;               // 攻击数据
    public GameObject bulletPrefab;             // 绿色子弹（Tama）

    //技能冷却
    public float _charge_cd;
    public float _parry_cd;
    public float _shoot_cd;

    private Player player;
    private PlayerStats stats;

    private void Awake()
    {
        player = GetComponent<Player>();
        stats = GetComponent<PlayerStats>();
    }

    // 普通攻击：段数作为伤害指数
    public void PerformNormalAttack()
    {
        // The combo counter fills the hitbox's third argument, the same slot that the stamp and
        // impact states fill with their charge-based multipliers.
        normalAttackHitbox.SetupAttack(gameObject, attackData, player.comboCounter);
    }

    // 钩锁拉到敌人时的攻击
    public void HookAttack(GameObject target)
    {
        Kani_teki kani = target.GetComponent<Kani_teki>();
        if (kani != null)
        {
            kani.TakeDamage(stats.attackDamage, stats.bonus, 0.2f);//0.2秒后死亡
        }
        else
        {
            GameDamageManager.Instance.ProcessDamage(new DamageInfo(gameObject, target, stats.attackDamage, attackData.knockbackForce, "Hook"));
        }
    }
}

/*
 * Parries attacks that touch this trigger during the player's perfect parry window. An
 * AttackHitbox hit resets the parry cooldown, spawns the perfect text with a brief hit stop, sends
 * tripled damage back through GameSpecialDamageManager and returns the player to idle. A Tama
 * projectile is reflected instead.
 */
using UnityEngine;

public class ParryHandler : MonoBehaviour
{
    public Player player;
    public GameObject PerfectText;
    private void Awake()
    {
        // The Player is looked up on a parent, so this component must sit on a child of the player
        // object.
        player = GetComponentInParent<Player>();
        if (player == null)
        {
            Debug.LogError("ParryHandler在父级中找不到Player脚本！");
        }
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        // 检查是否处于精准窗口期
        if (player.ParryState.isPerfectWindow)
        {
            // 检查碰撞到的是否是带有AttackHitbox的攻击
            if (collision.TryGetComponent<AttackHitbox>(out AttackHitbox attackHitbox))
            {
                // Zeroing the cooldown lets the player parry again right after a success.
                player.combat._parry_cd = 0f;
                Debug.Log("<color=yellow>Perfect Parry!</color>");
                if (PerfectText != null)
                {
                    Instantiate(PerfectText, transform.position, Quaternion.identity);
                    // The hit stop only happens when a PerfectText prefab is assigned.
                    GameFeelManager.Instance.TriggerHitStop(0.05f);
                }

                // Example: an attack with baseDamage 10 is passed on as 30.
                float originalDamage = attackHitbox.currentAttackData.baseDamage * 3;
                GameSpecialDamageManager.Instance.ProcessPerfectParry( player.gameObject,attackHitbox.owner,originalDamage);
                player.StateMachine.ChangeState(player.idleState);
            }
            else if (collision.TryGetComponent<Tama>(out Tama tama))
            {
                player.combat._parry_cd = 0f;

                Debug.Log("<color=yellow>Perfect Parry!</color>");
                if (PerfectText != null)
                {
                    Instantiate(PerfectText, transform.position, Quaternion.identity);
                    GameFeelManager.Instance.TriggerHitStop(0.05f);
                }
                // The projectile is handed the player object, and the player's state is not
                // changed on this path.
                tama.Reflect(player.gameObject);
            }
            else if (attackHitbox != null)
            {
                Debug.Log("Normal Block");
                DamageInfo damageInfo = new DamageInfo
                (
                    attacker: attackHitbox.owner,
                    target: player.gameObject,
                    attackData: attackHitbox.currentAttackData,
                    index: 0.5f//半伤害：0.5
                );
                GameDamageManager.Instance.ProcessDamage(damageInfo);
            }
        }
    }
}

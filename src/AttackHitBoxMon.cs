/*
 * Records colliders tagged Player that touch this hitbox during one activation, then damages them
 * all at once when SettleDamage is called. Re-enabling the object clears the record and the
 * settled flag for the next swing.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttackHitBoxMon : MonoBehaviour
{
    private List<Collider2D> collidersHit; // 储存击中的碰撞体
    private bool hasTriggeredEffectsThisSwing = false; // 是否已触发效果

    void Awake()
    {
        collidersHit = new List<Collider2D>(); // 初始化新列表
    }

    private void OnEnable()
    {
        // 当这个脚本被激活时（也就是武器轨迹显示出来时），清空记录，准备迎接新的攻击
        collidersHit.Clear(); // 清空新列表
        hasTriggeredEffectsThisSwing = false; // 重置标记
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // 这里只做记录，伤害在 SettleDamage 中结算

            // 防止一次攻击对同一个目标造成多次记录
            if (!collidersHit.Contains(other))
            {
                Debug.Log("damage player");
                // 将碰撞体添加到列表中
                collidersHit.Add(other);
            }
        }
    }

    // 这是从外部调用的函数，传入一个伤害数值
    public void SettleDamage(float damageAmount)
    {
        // 如果这次攻击已经处理过结算了，就直接返回，防止伤害被多次应用
        if (hasTriggeredEffectsThisSwing)
        {
            return;
        }

        // 如果记录列表中有东西，就标记本次攻击已触发效果
        if (collidersHit.Count > 0)
        {
            // The flag is set only when something was recorded, so a call with an empty list still
            // lets a later call in the same activation settle new hits.
            hasTriggeredEffectsThisSwing = true;
        }

        // 遍历记录下来的所有碰撞体
        foreach (Collider2D hitCollider in collidersHit)
        {
            // 检查碰撞体是否还存在
            if (hitCollider == null)
            {
                // Destroyed targets compare equal to null through Unity's overloaded equality and
                // are skipped.
                continue;
            }

            // 在这里应用传入的伤害值
            hitCollider.GetComponent<Player>()?.stats.TakeDamage(damageAmount);
        }

        // 伤害处理完后，清空记录，等待下一次攻击
        collidersHit.Clear();
    }
}

/*
 * Tells the parent Enemy whether a Player-tagged collider is inside this trigger. The flag is set
 * on every frame of contact and cleared when that collider leaves.
 */
using UnityEngine;

public class AttackTrigger : MonoBehaviour
{
    // 引用父对象的Enemy脚本
    private Enemy enemy;

    void Awake()
    {
        // 自动获取父对象上的Enemy脚本
        enemy = GetComponentInParent<Enemy>();

        // 检查是否成功获取
        if (enemy == null)
        {
            Debug.LogError("AttackTrigger 无法在父对象中找到 Enemy 脚本！");
        }
    }

    // 当碰撞体停留在触发器内部时每帧都会调用
    void OnTriggerStay2D(Collider2D other)
    {
        // 检查碰到的物体是否是玩家（通过Tag）
        if (other.CompareTag("Player"))
        {
            // 如果父对象有效，则更新状态
            if (enemy != null)
            {
                // Writing it every frame, not just on entry, re-applies the flag even if other
                // code cleared it while the player stayed inside.
                enemy.isPlayerInAttackTrigger = true;
            }
        }
    }

    // 当碰撞体离开触发器时调用一次
    void OnTriggerExit2D(Collider2D other)
    {
        // 检查离开的是否是玩家
        if (other.CompareTag("Player"))
        {
            if (enemy != null)
            {
                enemy.isPlayerInAttackTrigger = false;
            }
        }
    }
}

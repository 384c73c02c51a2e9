/*
 * Player health and combat numbers. TakeDamage subtracts defense, lowers health and raises
 * OnDamaged. When health reaches zero, it also switches the player to its dead state and raises
 * OnDeath.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayerStats : MonoBehaviour
{
    [Header("Health")]
    public float maxHealth = 100f;   // 最大血量
    public float currentHealth;          // 当前血量

    [Header("Combat")]
    public float attackDamage;          //攻击力
    public float defense;
    public float bonus;

    public UnityEvent OnDamaged;          //扣血信号
    public UnityEvent OnDeath;            //死亡信号

    private void Awake()
    {
        currentHealth = maxHealth;
        player = GetComponent<Player>();
    }

    public void TakeDamage(float baseDamage)
    {
        // Once health is at or below zero, further hits return early, so death is handled only
        // once until ResetHealth.
        if (currentHealth <= 0) return; //死亡后不再受伤

        // Example: 20 base damage against 5 defense deals 15, and 3 damage deals 0, yet OnDamaged
        // still fires.
        float finalDamage = Mathf.Max(0, baseDamage - defense);

        currentHealth -= finalDamage;

        Debug.Log(string.Format("受到了{0}点伤害，剩余血量: {1}", finalDamage, currentHealth));


        OnDamaged?.Invoke();
   

        //死亡判定
        if (currentHealth <= 0)
        {
            player.StateMachine.ChangeState(player.DeadState);
            OnDeath?.Invoke(); // 死亡特效/事件
        }
    }

    public void ResetHealth()
    {
        currentHealth = maxHealth;
    }

    private Player player;
}

/*
 * Turns trigger contacts into damage. SetupAttack stores the attacker, the AttackData and an index
 * for the swing. Each contact is skipped if it is a parrying or countering Player or shares the
 * owner's tag. Otherwise, if it has CharacterStats or PlayerStats, it is recorded once and sent to
 * GameDamageManager as a new DamageInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttackHitbox : MonoBehaviour
{
    public AttackData currentAttackData;
    public GameObject owner;
    private DamageInfo currentDamageInfo;
    /// <summary>
    /// Multiplier copied into every DamageInfo; the two-argument SetupAttack resets it to 1 so a
    /// previous index does not carry over.
    /// </summary>
    float index = 1f;

    // 记录已经命中的目标，防止一次攻击判定两次
    private List<Collider2D> collidersHit = new List<Collider2D>();

    // 这个函数只接收攻击来源和图纸
    public void SetupAttack(GameObject owner, AttackData attackData)
    {
        this.owner = owner;
        this.currentAttackData = attackData;
        this.index = 1;
    }
    public void SetupAttack(GameObject owner, AttackData attackData ,float index)
    {
        this.owner = owner;
        this.currentAttackData = attackData;
        this.index = index;
    }
    public void SetupAttack(DamageInfo damageInfo)
    {
        this.currentDamageInfo = damageInfo;
    }
    void OnEnable()
    {
        // 当我激活时，清空上一次的命中记录，准备迎接新的判定
        collidersHit.Clear();
    }

    void OnTriggerEnter2D(Collider2D other)
    {

        //防止自伤关键点：检查此玩家是否处于格档或反击状态，是则return；
        Player otherPlayer = other.GetComponent<Player>();
        if (otherPlayer != null)
        {
            if (otherPlayer.isParrying || otherPlayer.isCountering)
            {
                return;
            }
        }

        //增加阵营判定
        if (owner.tag == other.tag) { return; }
        // Same-tag contacts were already dropped above, so an attack never hits objects sharing
        // its owner's tag.
        if (other.GetComponent<CharacterStats>() != null || other.GetComponent<PlayerStats>() != null)
        {


            // 确保我们不会在同一次攻击中多次命中同一个目标
            if (!collidersHit.Contains(other))
            {
                // 把碰到的Collider记录下来
                collidersHit.Add(other);

                // 【核心】创建第二张“专用图纸”并交给“枢纽”
                DamageInfo finalDamageInfo = new DamageInfo(owner, other.gameObject, currentAttackData, index); // 用母图纸和owner信息，创建子图纸
                GameDamageManager.Instance.ProcessDamage(finalDamageInfo);
                Debug.Log($"<color=cyan>阵营检查通过!</color> AttackHitbox: 命中了目标 {other.name} ({other.tag})");
                
            }
        }
    }
}

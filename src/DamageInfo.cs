/*
 * Carries one hit from attacker to target as a value type. Base damage, knockback and name come
 * either from an AttackData asset or from raw numbers, plus an index value. The AttackData
 * constructors read that asset's fields directly, so it must be assigned.
 */
using UnityEngine;

// 定义一个结构体(struct)来打包伤害信息，
// 这样就算未来要增加暴击、破防等属性，代码也不用大改。
public struct DamageInfo
{
    // 攻击者：是谁发起的攻击？
    public GameObject attacker;
    // 目标：谁是这次攻击的目标？
    public GameObject target;
    // 伤害值：造成多少点原始伤害？
    public float baseDamage;
    // 击退力度：如果有，会击退多远？
    public float knockbackForce;
    // 攻击名称：用于日志或UI显示
    public string attackName;

    //技能伤害指数，用于调节伤害
    public float index;

    // 构造函数，方便我们创建一个伤害信息对象
    public DamageInfo(GameObject attacker, GameObject target, AttackData attackData)
    {
        this.attacker = attacker;
        this.target = target;
        this.baseDamage = attackData.baseDamage;
        this.knockbackForce = attackData.knockbackForce;
        this.attackName = attackData.attackName;
        // Constructors without an index argument set it to 1; only the four-argument AttackData
        // constructor takes another value.
        this.index = 1.0f;
    }

    // 更灵活的构造函数
    // 它可以让任何脚本只用三个关键数值就能创建一个伤害信息包
    public DamageInfo(GameObject attacker, GameObject target, float baseDamage, float knockbackForce, string attackName)
    {
        this.attacker = attacker;
        this.target = target;
        this.baseDamage = baseDamage;
        this.knockbackForce = knockbackForce;
        this.attackName = attackName;
        this.index = 1.0f;
    }
    public DamageInfo(GameObject attacker, GameObject target, AttackData attackData, float index)
    {
        this.attacker = attacker;
        this.target = target;
        this.baseDamage = attackData.baseDamage;
        this.knockbackForce = attackData.knockbackForce;
        this.attackName = attackData.attackName;
        this.index = index;
    }
}

using UnityEngine;

// 使用 [CreateAssetMenu] 属性可以让我们在Unity的Project窗口中，
// 通过右键菜单 -> Create -> Attack System -> Attack Data 来创建这个文件。
[CreateAssetMenu(fileName = "NewAttackData", menuName = "Attack System/Attack Data")]
public class AttackData : ScriptableObject
{
    /// <summary>
    /// DamageInfo copies attackName, baseDamage and knockbackForce from this asset when a hit is
    /// built.
    /// </summary>
    [Header("基本信息")]
    public string attackName = "新攻击";

    [Header("核心伤害数据")]
    public float baseDamage = 10f;
    public float knockbackForce = 5f; // 击退力度
    public float staggerValue = 5f;   // 削韧值
}

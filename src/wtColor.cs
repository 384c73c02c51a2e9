using UnityEngine;

// 玩家的颜色能力数据
[CreateAssetMenu(fileName = "NewWtColor", menuName = "Player/wtColor")]
public class wtColor : ScriptableObject
{
    public string theColor;      // 颜色名称（空 = 锤子）
    public bool doubleJump;      // 是否可二段跳
    public float AttackDamage;   // 攻击力
    public float CD;             // 技能冷却
}

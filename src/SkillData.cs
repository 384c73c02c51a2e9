/*
 * ScriptableObject asset describing one enemy skill: its name, cooldown, range and priority for AI
 * choice, its attack data and what it spawns.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewSkillData", menuName = "Enemy/Skill Data")]
public class SkillData : ScriptableObject
{
    [Header("技能基础信息")]
    public string skillName = "New Skill";
    public float cooldown = 2f;

    [Header("AI决策参数")]
    public float optimalRange = 2f;
    public float minimumRange = 0.5f;

    public int priority = 1;

    [Header("攻击判定信息")]
    public List<AttackData> attackDatas;

    [Header("【旧】单个生成物 (用于简单技能)")]
    [Tooltip("用于简单的、只生成一个物体的技能。如果下面的列表有内容，则优先使用列表。")]
    public GameObject genenateOBJs;

    [Header("【新】复杂生成物列表 (用于多重/散射技能)")]
    [Tooltip("用于复杂的、需要生成多个或带偏移物体的技能。如果此列表有内容，系统将优先使用它。")]
    public List<ProjectileInfo> projectilesToSpawn;
}

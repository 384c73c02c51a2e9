using UnityEngine;

/// <summary>
/// 敌人数据配置的 ScriptableObject。
/// 用于集中管理一个敌人（或一类敌人）的所有静态参数，如血量、攻击力、速度等。
/// 这使得调整游戏平衡性（GamePlay-Balancing）极其方便，无需修改代码。
/// </summary>
[CreateAssetMenu(fileName = "NewEnemyData", menuName = "Enemy/Enemy Data")]
public class EnemyDataSO : ScriptableObject
{
    public float attackStrikeDuration;    // 打击判定持续时间 (单位：秒)，在此时间内动画相应帧的碰撞盒会开启。
    public float attackRecoveryDuration;  // 攻击后摇持续时间 (单位：秒)，完成攻击后僵直的时间，无法进行其他动作。
    public float attackWindupDuration;    // 攻击前摇持续时间 (单位：秒)，检测到玩家后到实际发动攻击前的准备时间。
    public float changeDuration;
    public float changeDownDuration;
    public float shootDuration;
    public float shootBeforeDuration;

    public string attackWindupAnimName;     // 攻击前摇动画的 Trigger 名称
    public string attackRecoveryAnimName;   // 攻击后摇动画的 Trigger 名称
    public string guardAnimName;            // 防御（格挡）状态动画的 Trigger 名称
    public string chargeAnimName;           // 冲锋动画的 Trigger 名称
    public string ChangingModeAnimName;     // 正向形态切换动画
    public string ChangeDownAnimName;
    public string shootAnimName;
    public string shootBeforeAnimName;
    public string flyingAnimName;
    public string impactAnimName;
    public string waitAnimName;


    [Header("受击视觉效果 (材质)")]
    public Material onHitFxMaterial; //受击材质

    [Header("模式相关")]
    public int ModeID;

    [Header("基础属性 (将传递给CharacterStats初始化)")]
    public float maxHealth = 100f;
    public float defense = 5f;

    [Header("AI 行为参数")]
    public float detectionRange = 8f;
    public float attackRange = 1.5f;
    /// <summary>
    /// Zero or less makes patrol fall back to chaseSpeed.
    /// </summary>
    public float patrolSpeed = 2f;
    public float idleTime = 2f;
    public float chaseSpeed = 8f;
    public float attackDamage = 10f;
    public float attackCooldown = 2f;

    [Header("动画名称 (对应 Animator 中的 Trigger/State Name)")]
    public string idleAnimName = "Idle";     // 待机状态动画的 Trigger 名称
    public string moveAnimName = "Move";     // 移动（巡逻/追踪）状态动画的 Trigger 名称
    public string attackAnimName = "Attack"; // 攻击状态动画的 Trigger 名称
    public string dieAnimName = "Die";       // 死亡状态动画的 Trigger 名称

    [Header("死亡效果参数")]
    public float minJumpForce = 5f;      // 随机死亡跳跃的最小向上爆发力 (Impulse)
    public float maxJumpForce = 10f;     // 随机死亡跳跃的最大向上爆发力 (Impulse)
    public float minLateralForce = 3f;   // 随机横向飞飞飞的最小水平爆发力 (Impulse)
    public float maxLateralForce = 7f;   // 随机横向飞飞飞的最大水平爆发力 (Impulse)
    /// <summary>
    /// Passed to Destroy as the delay when EnemyDead is entered.
    /// </summary>
    public float lifetimeAfterDeath = 4f;// 死亡后自动销毁的倒计时 (单位：秒)
    /// <summary>
    /// Degrees per second; the direction is chosen at random for each death.
    /// </summary>
    public float rotationSpeed = 360f;   // 死亡抛飞过程中每秒旋转的角度基础值 (单位：度/秒)
}

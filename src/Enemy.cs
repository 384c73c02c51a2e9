/*
 * Runs one enemy. Awake copies health and defense from an EnemyDataSO asset into CharacterStats,
 * builds one instance of each EnemyState bound to this enemy and a shared EnemyStateMachine, and
 * starts in the wait state when ModeID is 999 and in the idle state otherwise. In each frame,
 * Update checks for death, refreshes the detection flag that the states read, runs the current
 * state and redraws the health bar. FixedUpdate and the animation-finished event are forwarded to
 * the current state. CharacterStats damage and death events arrive through handlers subscribed in
 * OnEnable. States call back into FlipTowards, SwapEnemyData and SpinAfterDeath, and share public
 * fields such as currentTarget.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;



/// <summary>
/// Both required components are added by Unity if missing, so the GetComponent calls for them in
/// Awake find them.
/// </summary>
[RequireComponent(typeof(CharacterStats))]
[RequireComponent(typeof(BaseEnemyCombat))]
public class Enemy : MonoBehaviour
{
    /// <summary>
    /// Captured once in Awake; ResetEnemy moves the enemy back here.
    /// </summary>
    private Vector3 initialPosition;

    #region 组件引用 (Components)

    [Header("Core Components")]
    public Animator animator;
    public Rigidbody2D rb2d;
    public AttackHitbox attackHitbox;
    /// <summary>
    /// Must be assigned in the Inspector: Awake reads its Animator without a null check, and the
    /// attack state turns it on and off.
    /// </summary>
    public GameObject attackHitboxObj;
    public Animator attackHitboxObjAnimator;
    public Collider2D mainCollider2d;
    /// <summary>
    /// Found among the children in Awake; used only as the target of the hit flash.
    /// </summary>
    private SpriteRenderer rd;
    public CharacterStats characterStats;
    public BaseEnemyCombat enemyCombat;
    public Transform ShootTrans;
    /// <summary>
    /// Raised from HandleDeath, whose isDead guard lets it fire at most once per enemy.
    /// </summary>
    public static event System.Action<Enemy> OnEnemyDied;

    #endregion

    #region 敌人数据 (Enemy Data) 
    [Header("Enemy Data")]
    [SerializeField]
    public EnemyDataSO enemyData;

    /// <summary>
    /// Candidate data assets for ChangeToRandomMode; any entry sharing the current ModeID is
    /// skipped.
    /// </summary>
    [SerializeField] protected List<EnemyDataSO> Modes;


    #endregion

    #region AI 配置 (AI Configuration)

    [Header("AI Behavior")]
    public Transform playerTransform;
    /// <summary>
    /// The only layers that CheckForPlayer's overlap circle tests against.
    /// </summary>
    public LayerMask playerLayer;

    [Header("Color")]

    public SlimeColor color;

    #endregion

    #region 巡逻点 (Patrol Points)

    [Header("Patrol Points")]
    public Transform patrolPointA;
    public Transform patrolPointB;
    public Transform flyingPointA;
    public Transform flyingPointB;
    public Transform flyingPointC;
    public Transform flyingPointD;

    [HideInInspector]
    public Transform currentTarget;

    #endregion

    #region 视觉效果 (Visual Effects)

    [Header("Visual Effects")]
    public GameObject HPbar;
    /// <summary>
    /// Stays null when HPbar is unset or has no Canvas, in which case UpdateHPBarUI returns early
    /// and the bar is never shown.
    /// </summary>
    private Canvas hpBarCanvas;

    #endregion

    #region 内部状态 (Internal State)

    [Header("Internal State")]
    public bool isFacingRight;
    public float lastAttackTime;
    /// <summary>
    /// While true, incoming damage triggers a counterattack instead of the hit flash and bar
    /// reveal.
    /// </summary>
    [HideInInspector] public bool isGuarding;
    [HideInInspector] public bool isPlayerInAttackTrigger;
    public bool isDead { get; private set; }
    /// <summary>
    /// Recomputed at the start of each live Update, before the current state's Update reads it.
    /// </summary>
    public bool isPlayerDetected { get; private set; }

    #endregion

    #region 状态机 (State Machine)
    /// <summary>
    /// All states are created once in Awake and reused for every transition; they stay null when
    /// enemyData is missing.
    /// </summary>
    public EnemyStateMachine stateMachine { get; private set; }
    public EnemyIdleState idleState { get; private set; }
    public EnemyPatrolState patrolState { get; private set; }
    public EnemyChaseState chaseState { get; private set; }
    public EnemyDead deadState { get; private set; }
    public EnemyAttackWindupState attackWindupState { get; private set; }
    public EnemyAttackState attackState { get; private set; }
    public EnemyAttackRecoveryState attackRecoveryState { get; private set; }
    public EnemyGuardState guardState { get; private set; }
    public EnemyChangingDownState ChangingDownState { get; private set; }
    public EnemyChangeModeState changeModeState { get; private set; }
    public EnemyShootState shootState { get; private set; }
    public EnemyShootBeforeState shootBState { get; private set; }
    public EnemyImpactState impactState { get; private set; }
    public EnemyFlyingState flyingState { get; private set; }
    public EnemyWaitState waitState { get; private set; }

    #endregion

    #region Unity 生命周期方法 (Unity Lifecycle Methods)

    public void Awake()
    {
        initialPosition = transform.position;

        animator = GetComponentInChildren<Animator>();
        rd = GetComponentInChildren<SpriteRenderer>();
        rb2d = GetComponent<Rigidbody2D>();
        mainCollider2d = GetComponent<Collider2D>();
        characterStats = GetComponent<CharacterStats>();
        enemyCombat = GetComponent<BaseEnemyCombat>();

        // The bar starts hidden; the first damage or UpdateHPBarUI reveals it.
        if (HPbar != null)
        {
            hpBarCanvas = HPbar.GetComponent<Canvas>();
            if (hpBarCanvas != null)
            {
                hpBarCanvas.enabled = false;
            }
        }

        // Without data, no state machine is built. Disabling the component stops Update and
        // FixedUpdate from dereferencing a null stateMachine.
        if (enemyData == null)
        {
            Debug.LogError("敌人 [" + gameObject.name + "] 的 EnemyDataSO 未设置！");
            this.enabled = false;
            return;
        }

        // Current health starts at the maximum, so the bar stays hidden until the first hit.
        characterStats.maxHealth = enemyData.maxHealth;
        characterStats.currentHealth = enemyData.maxHealth;
        characterStats.defense = enemyData.defense;


        stateMachine = new EnemyStateMachine();

        idleState = new EnemyIdleState(this, stateMachine, enemyData.idleAnimName);
        patrolState = new EnemyPatrolState(this, stateMachine, enemyData.moveAnimName);
        chaseState = new EnemyChaseState(this, stateMachine, enemyData.moveAnimName);
        deadState = new EnemyDead(this, stateMachine, enemyData.dieAnimName);
        attackWindupState = new EnemyAttackWindupState(this, stateMachine, enemyData.attackWindupAnimName);

        attackState = new EnemyAttackState(this, stateMachine, enemyData.attackAnimName);
        attackRecoveryState = new EnemyAttackRecoveryState(this, stateMachine, enemyData.attackRecoveryAnimName);
        guardState = new EnemyGuardState(this, stateMachine, enemyData.guardAnimName);
        changeModeState = new EnemyChangeModeState(this, stateMachine, enemyData.ChangingModeAnimName);
        shootState = new EnemyShootState(this, stateMachine, enemyData.shootAnimName);
        shootBState = new EnemyShootBeforeState(this, stateMachine, enemyData.shootBeforeAnimName);
        ChangingDownState = new EnemyChangingDownState(this, stateMachine, enemyData.ChangeDownAnimName);
        flyingState = new EnemyFlyingState(this, stateMachine, enemyData.flyingAnimName);
        impactState = new EnemyImpactState(this, stateMachine, enemyData.impactAnimName);
        waitState = new EnemyWaitState(this, stateMachine, enemyData.waitAnimName);

        // attackHitboxObj must already be set here; the idle, flying and impact states play clips
        // on this Animator.
        attackHitboxObjAnimator = attackHitboxObj.GetComponent<Animator>();

        // ModeID 999 is the one value that starts the machine in the wait state.
        if (enemyData.ModeID == 999)
        {
            stateMachine.Initialize(waitState);
        }
        else
        {
            stateMachine.Initialize(idleState);
        }
    }

    public void Start()
    {
        // Logs and skips the initial facing; the chase and attack states still read
        // playerTransform.position later.
        if (playerTransform == null)
        {
            Debug.LogError("敌人 [" + gameObject.name + "] 的玩家目标未设置！");
            return;
        }

        if (patrolPointA != null)
        {
            // FlipTowards is called first, and then the flag is written directly from the x
            // comparison. For example, point A at x=5 with the enemy at x=2 gives true.
            FlipTowards(patrolPointA.position);
            isFacingRight = patrolPointA.position.x > transform.position.x;
        }
    }

    private void OnEnable()
    {
        // Subscribes again on every enable, and OnDisable unsubscribes, so disable and enable
        // cycles do not stack duplicate handlers.
        if (characterStats != null)
        {
            characterStats.OnDamaged += HandleDamageTaken;
            characterStats.OnDeath += HandleDeath;
        }
    }

    private void OnDisable()
    {
        if (characterStats != null)
        {
            characterStats.OnDamaged -= HandleDamageTaken;
            characterStats.OnDeath -= HandleDeath;
        }
    }

    public void Update()
    {
        // Death is polled here as well as raised by OnDeath. The dead state is entered once, and
        // every later frame returns before detection, state logic or the bar update.
        if (characterStats.currentHealth <= 0)
        {
            if (stateMachine.currentState != deadState)
            {
                stateMachine.ChangeState(deadState);
            }
            return;
        }

        // Detection runs before the state update so the state acts on this frame's result.
        CheckForPlayer();
        stateMachine.currentState.Update();

        UpdateHPBarUI();
    }

    public void FixedUpdate()
    {
        stateMachine.currentState.FixedUpdate();
    }

    public void OnAnimationFinishedEvent()
    {
        // Animation events that arrive after health reaches zero are dropped.
        if (characterStats.currentHealth <= 0) return;
        stateMachine.currentState.OnAnimationFinished();
    }


    public void FlipTowards(Vector3 targetPosition)
    {
        // Once dead, facing is frozen.
        if (stateMachine.currentState == deadState) return;

        // Targets at exactly the same x cause no flip.
        if (targetPosition.x > transform.position.x && !isFacingRight)
        {
            Flip();
        }
        else if (targetPosition.x < transform.position.x && isFacingRight)
        {
            Flip();
        }
    }

    private void Flip()
    {
        isFacingRight = !isFacingRight;

        // Mirrors the sprite by negating the x scale; the y and z scales are forced to 1.
        transform.localScale = new Vector3(transform.localScale.x * -1, 1, 1);

        if (HPbar != null)
        {
            // Sets the bar's local x scale to the sign of the enemy's new x scale, which is either
            // +1 or -1.
            HPbar.transform.localScale = new Vector3(Mathf.Sign(transform.localScale.x), 1, 1);
        }
    }

    private void CheckForPlayer()
    {
        // True when any collider on playerLayer lies within detectionRange of the enemy's
        // position.
        isPlayerDetected = Physics2D.OverlapCircle(transform.position, enemyData.detectionRange, playerLayer) != null;
    }

    private void HandleDamageTaken(DamageInfo info)
    {
        // Guarding is tested before the health check, so a hit while guarding always triggers the
        // counterattack.
        if (isGuarding)
        {
            enemyCombat.TriggerCounterAttack();
            return;
        }

        // A fatal hit gets no flash; HandleDeath and Update take over.
        if (characterStats.currentHealth <= 0) return;

        if (GameFeelManager.Instance != null && rd != null)
        {
            GameFeelManager.Instance.TriggerHitFlash(rd);
        }

        if (hpBarCanvas != null && !hpBarCanvas.enabled)
        {
            hpBarCanvas.enabled = true;
        }
    }

    private void HandleDeath()
    {
        // Makes the death event and the switch to the dead state run once even if OnDeath is
        // raised again.
        if (isDead) return;
        isDead = true;

        Debug.Log(gameObject.name + " 死亡了!");


        OnEnemyDied?.Invoke(this);


        if (HPbar != null)
        {
            HPbar.SetActive(false);
        }

        // Update also forces this state when health is at or below zero, so death is reached by
        // both the event and polling.
        stateMachine.ChangeState(deadState);
    }

    public IEnumerator SpinAfterDeath()
    {
        // Spin direction is either +1 or -1 with equal chance.
        float rotationDirection = UnityEngine.Random.value > 0.5f ? 1 : -1;

        // The loop keeps going while health stays at or below zero; ResetEnemy restoring health
        // ends it, and so does the delayed Destroy started by the dead state.
        while (characterStats.currentHealth <= 0 && this.gameObject != null) // this.gameObject != null 是安全检查
        {
            // 旋转的速度以度/秒为单位
            transform.Rotate(Vector3.forward, enemyData.rotationSpeed * rotationDirection * Time.deltaTime);

            // Each frame it rotates by rotationSpeed × direction × deltaTime; for example, 360 ×
            // 0.02 gives 7.2 degrees.
            yield return null;
        }
    }

    private void UpdateHPBarUI()
    {
        if (hpBarCanvas == null || characterStats.maxHealth <= 0) return;

        // 更新血条填充量
        Image healthFill = HPbar.GetComponentInChildren<Image>();
        // Assumes HPbar has at least one Image among its children. The first one found is treated
        // as the fill.
        if (healthFill != null)
        {
            // For example, 30 health out of 100 gives a fill of 0.3. The early return above rules
            // out dividing by zero.
            healthFill.fillAmount = characterStats.currentHealth / characterStats.maxHealth;
        }

        // 控制血条显示/隐藏逻辑
        // 【设计意图】：血条仅在玩家攻击（受伤）时或怪物已经受损时显示，满血时保持隐藏以节省画面
        bool shouldBeVisible = (characterStats.currentHealth < characterStats.maxHealth) && (characterStats.currentHealth > 0);

        // The canvas is written only when the visibility actually changes.
        if (hpBarCanvas.enabled != shouldBeVisible)
        {
            hpBarCanvas.enabled = shouldBeVisible;
        }
    }

    public void ChangeToRandomMode()
    {
        if (Modes == null) return;
        int NowModeID = enemyData.ModeID;
        // All modes with the current ModeID are excluded. For example, modes 1, 2 and 3 with the
        // current mode 2 leave 1 and 3.
        List<EnemyDataSO> availableModes = Modes.Where(mode => mode.ModeID != NowModeID).ToList();

        if (availableModes.Count > 0)
        {
            // Unity's integer Random.Range excludes the upper bound, so the index runs from 0 to
            // Count-1.
            EnemyDataSO newData = availableModes[UnityEngine.Random.Range(0, availableModes.Count)];
            Debug.Log("<color red> now mode is" + newData.ModeID);
            SwapEnemyData(newData);
        }
    }

    /// <summary>
    /// Only the changing-down, shoot-before and shoot states receive the new animation names; the
    /// other states keep the names read in Awake. CharacterStats values are not recopied.
    /// </summary>
    public void SwapEnemyData(EnemyDataSO newData)
    {
        if (newData == null) return;

        Debug.Log($"敌人形态切换: {enemyData.name} -> {newData.name}");
        enemyData = newData;


        ChangingDownState.GetAnim(enemyData.ChangeDownAnimName);
        shootBState.GetAnim(enemyData.shootBeforeAnimName);
        shootState.GetAnim(enemyData.shootAnimName);
    }

    /// <summary>
    /// Stops combat, returns the machine to the wait state, refills health, hides the bar, restores
    /// the start position and facing, and clears motion and flags.
    /// </summary>
    public void ResetEnemy()
    {
        Debug.Log($"<color=orange>BOSS [{name}] 正在重置...</color>");


        if (enemyCombat != null)
        {
            enemyCombat.StopCombat();
        }

        // 强制重置状态机
        if (stateMachine != null && waitState != null)
        {
            // Re-initializes straight into the wait state whatever the ModeID is, bypassing the
            // current state's transitions.
            stateMachine.Initialize(waitState);
        }

        // 回满血量
        if (characterStats != null)
        {
            // With health back above zero, the next Update no longer forces the dead state and the
            // death spin loop ends.
            characterStats.currentHealth = characterStats.maxHealth;
        }

        if (hpBarCanvas != null)
        {
            hpBarCanvas.enabled = false;
        }

        transform.position = initialPosition;

        // After the reset the enemy always faces right.
        if (isFacingRight == false) Flip();
        rb2d.linearVelocity = Vector2.zero;
        isGuarding = false;
        isPlayerInAttackTrigger = false;
    }

    /// <summary>
    /// In the editor, draws the detection range in yellow, the attack range in red, the patrol
    /// points with a line between them, and the flying points in magenta.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (enemyData == null) return;
        Vector3 pos = transform.position;
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(pos, enemyData.detectionRange);

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(pos, enemyData.attackRange);

        if (patrolPointA != null)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(patrolPointA.position, 0.2f);
        }
        if (patrolPointB != null)
        {
            Gizmos.color = Color.cyan;
            Gizmos.DrawSphere(patrolPointB.position, 0.2f);
            if (patrolPointA != null) Gizmos.DrawLine(patrolPointA.position, patrolPointB.position);
        }

        if (flyingPointA != null)
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(flyingPointA.position, 0.3f);
        }

        if (flyingPointB != null)
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(flyingPointB.position, 0.3f);
        }

        if (flyingPointC != null)
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(flyingPointC.position, 0.3f);
        }

        if (flyingPointD != null)
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(flyingPointD.position, 0.3f);
        }

    }
    #endregion
}

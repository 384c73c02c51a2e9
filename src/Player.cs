/*
 * Drives the player character. Awake caches sibling components and builds one instance of each
 * state on a shared PlayerStateMachine, and Start enters idle. Each frame, Update runs the current
 * state and then refreshes color abilities, aim, the combo timer and facing. Most input callbacks
 * store flags or pass presses to the current state; Use instead tries a teleport, a color absorb
 * from the tile below and the tile puzzle, in that order. FixedUpdate runs the state's physics
 * step and counts down three cooldowns, and Update turns zero health into one switch to the dead
 * state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;

public class Player : MonoBehaviour
{
    //Color
    public List<Sprite> redChargeEffectSprites;
    [Header("Ability Components / アビリティコンポーネント / 能力组件")]
    //DeathScreen
    public GameObject DeathScreenPanel;

    //Movement & Physics
    [Header("Movement & Physics / 移動 & 物理演算 / 移动与物理")]
    public float moveForce = 200f;
    public float maxMoveSpeed = 7f;
    public float maxRunSpeed = 12f;
    public float jumpForce = 20f;
    public float groundLinearDrag = 10f;
    public float airLinearDrag = 2f;

    //Environment & Interaction
    public Tilemap colorSourceTileMap;
    public Tilemap interactiveTilemap;
    
    [SerializeField] private string safeZoneTag = "SafeZone";
    [SerializeField] private string deadZoneTag = "DeadZone";
    [SerializeField] private string stingTag = "sting";
    /// <summary>
    /// Set and cleared by M3Manager's trigger callbacks; a non-null value means the player is
    /// inside a puzzle tile area.
    /// </summary>
    public TileInteractionManager M3Tile;
    
    public PlayerStats stats;
    public PlayerCombat combat;
    public PlayerFeedback feedback;
    public float springForce;
    public float stampingForce;
    public float ImpactForce;

    //Others
    [Header("Combat & Skills / 戦闘 & スキル / 战斗与技能")]
    public bool doubleJumpUnlocked = false;
    public bool CanShooting = true;
    public float SkillCD=1f;

    public Material OnHitFx;
    /// <summary>
    /// Material captured in Awake so ReturnMat can undo Onflashing.
    /// </summary>
    private Material Origin;

    //system
    [Header("System & Debug / システム & デバッグ / 系统与调试")]
    [SerializeField] private Transform currentRespawnPoint;
    public float timer = 0;
    public float StampTimer = 0;
    public bool isHookActive = false;
    public bool isDead = false;
    public bool isParrying = false;
    public bool isCountering = false;
    [SerializeField]
    public string nowWtColor;
    public bool isRunPressed = false;
    public bool isFirePressed = false;
    public bool isUsingPressed = false;

    //ハンマの攻撃段数
    public int comboCounter = 0;
    //攻撃入力に使用する
    public float comboWindowTimer = 0f;

    /// <summary>
    /// The last non-zero movement direction, starting as right, copied to the fire point every
    /// frame.
    /// </summary>
    Vector2 aimDirection;

    /// <summary>
    /// Set by OnTriggerStay2D from whichever trigger it last reported, and read by OnUsing to
    /// decide whether to try absorbing a color.
    /// </summary>
    bool InColorSource = false;
    public bool isParryPressed = false;


    /// <summary>
    /// While true, Update skips all per-frame work, including the current state's Update, but
    /// FixedUpdate keeps running.
    /// </summary>
    public bool IsInputLocked { get; set; }

    public bool isUsing = false; // 用于记录Use按钮的状态

    public Transform feetPosition;

    public Vector2 moveInput { get; private set; }
    public float originalGravityScale { get; private set; }

    [field: SerializeField] public ColorSlot ColorSlot { get; private set; }

    #region States声明
    [field: Header("Core Components / コアコンポーネント / 核心组件")]

    public Animator animator { get; private set; }
    public Rigidbody2D rb { get; private set; }
    public GroundChecker groundChecker { get; private set; }
    public SpriteRenderer rd { get; private set; }
    

    public PlayerStateMachine StateMachine { get; private set; }
    public PlayerIdleState idleState { get; private set; }
    public PlayerMoveState moveState { get; private set; }
    public PlayerRunState runState { get; private set; }
    public PlayerJumpState jumpState { get; private set; }
    public PlayerColorChangeState colorChangeState { get; private set; }
    public PlayerGreeShootingState ShootingState { get; private set; }
    public PlayerPurpleWireState WireState { get; private set; }
    public PlayerBasicAttackState atkState { get; private set; }
    public PlayerBlueSpringState springState { get; private set; }
    public PlayerBlueStampingState stampingState { get; private set; }
    public PlayerBlueStampDownState StampDownState { get; private set; }
    public PlayerRedChargeState ChargeState { get; private set; }
    public PlayerRedImpactState ImpactState { get; private set; }
    public PlayerDeadState DeadState { get; private set; }
    public PlayerParryState ParryState { get; private set; }
    public PlayerCounterState CounterState { get; private set; }
    public PlayerBlueBeforeStampingState beforeStampingState { get; private set; }
    public PlayerRedBeforeChargingState beforeChargingState { get; private set; }
    #endregion


    public bool isFacingRight { get; set; } = true;
    #region Move
    private bool isCrawl = false;
    /// <summary>
    /// Base jump force saved in Awake. Crawl divides it, and Update restores jumpForce from it
    /// whenever the player is not crouching.
    /// </summary>
    private float _jumpForce;
    #endregion





    #region 系统方法

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        groundChecker = GetComponent<GroundChecker>();
        ColorSlot = GetComponent<ColorSlot>();
        rd = GetComponent<SpriteRenderer>();
        combat = GetComponent<PlayerCombat>();
        stats = GetComponent<PlayerStats>();
        feedback = GetComponent<PlayerFeedback>();
        StateMachine = new PlayerStateMachine();
        InitializeStates();
        // Read before Start enters the first state, so it holds the Rigidbody's gravity as set in
        // the scene.
        originalGravityScale = rb.gravityScale;
        _jumpForce = jumpForce;
        // ColorSlot and its current color must already be set up when this Awake runs.
        SkillCD = ColorSlot.nowColor.CD;
        if (currentRespawnPoint == null)
        {
            Debug.LogWarning("Player: No initial respawn point set!", this);
        }
        Origin = rd.material;
    }

    private void Start()
    {
        // The states are built in Awake, so the machine can start here, after every Awake in the
        // scene has run.
        StateMachine.Initialize(idleState);
        colorChangeState.BeforeColor = ColorSlot.nowColor.theColor;
        aimDirection = Vector2.right;
    }

    private void Update()
    {
        if (IsInputLocked) return;
        if (isDead) return;

        // Health at or below zero from any source, including the dead-zone trigger, calls Die
        // before the state updates; isDead then stops later frames at the check above.
        if (stats.currentHealth <= 0f)
        {
            Die();
        }

        StateMachine.currentState.Update();
        UpdateColorAbilities();
        HandleCentralAiming();
        UpdateComboWindow();
        CheckFlip();
        return2NoneColor();

        // While crouch is held, Crawl lowers jumpForce and the early return skips the restore
        // below; after release, _jumpForce is restored on the next frame.
        if (isCrawl)
        {
            Crawl();
            return;
        }
        jumpForce = _jumpForce;
    }

    private void FixedUpdate()
    {
        StateMachine.currentState.FixedUpdate();
        // Cooldowns tick in fixed time, so they keep counting down while input is locked or the
        // player is dead.
        CDsys(ref combat._charge_cd);
        CDsys(ref combat._parry_cd);
        CDsys(ref combat._shoot_cd);
    }
    #endregion
    #region Input
    public void OnMove(InputValue value) => moveInput = value.Get<Vector2>();
    public void OnRun(InputValue value) => isRunPressed = value.isPressed;
    public void OnHoldingFire(InputValue value) => isFirePressed = value.isPressed;
    
    /// <summary>
    /// isUsingPressed is stored first because Teleporting reads it. All three actions run on every
    /// callback, and only Teleporting checks the pressed flag.
    /// </summary>
    public void OnUsing(InputValue value)
    {
        isUsingPressed = value.isPressed;
        Teleporting();
        if (InColorSource)
        {
            AttemptToAbsorbFromFeet();
        }
        HandlePuzzleInteraction();
    }
    public void OnCrouch(InputValue value) => isCrawl = value.isPressed;

    public void OnReturnColor(InputValue value)
    {
        // Loads the wtNullColor asset through LoadAndSetColor on any callback of this action.
        LoadAndSetColor("wtNullColor");
    }

    //INPUT方法
    
    public void OnJump(InputValue value)
    {
        // Only presses are forwarded, to the current state's OnJumpPressed.
        if (value.isPressed) StateMachine.currentState.OnJumpPressed();
    }

    public void OnFire(InputValue value)
    {
        if (value.isPressed) StateMachine.currentState.OnFirePressed();
    }

    public void OnCrawl(InputValue value) { }

    
    public void OnRestart(InputValue value)
    {
        if (value.isPressed) StateMachine.currentState?.OnRestartPressed();
    }
    #endregion

    #region methods
    /// <summary>
    /// Each state gets this player, the shared machine and its animation name; the objects are
    /// created once and reused on every transition.
    /// </summary>
    private void InitializeStates()
    {
        idleState = new PlayerIdleState(this, StateMachine, "Idle");
        moveState = new PlayerMoveState(this, StateMachine, "Walk");
        runState=new PlayerRunState(this,StateMachine,"Run");
        jumpState = new PlayerJumpState(this, StateMachine, "Jump");
        ShootingState = new PlayerGreeShootingState(this, StateMachine, "Shoot");
        colorChangeState = new PlayerColorChangeState(this, StateMachine, "Henshin");
        WireState = new PlayerPurpleWireState(this,StateMachine,"Wire");
        atkState=new PlayerBasicAttackState(this,StateMachine,"Attack");
        springState=new PlayerBlueSpringState(this,StateMachine,"Spring");
        stampingState=new PlayerBlueStampingState(this,StateMachine,"Stamp");
        StampDownState = new PlayerBlueStampDownState(this, StateMachine, "StampDown");
        ChargeState=new PlayerRedChargeState(this,StateMachine,"Charge",redChargeEffectSprites);
        ImpactState=new PlayerRedImpactState(this,StateMachine,"Impact");
        DeadState=new PlayerDeadState(this,StateMachine,"dead");
        ParryState=new PlayerParryState(this,StateMachine,"parry");
        CounterState=new PlayerCounterState(this,StateMachine,"counter");
        beforeStampingState=new PlayerBlueBeforeStampingState(this,StateMachine,"beforeStamp");
        beforeChargingState=new PlayerRedBeforeChargingState(this,StateMachine,"beforeCharge");
    }
    /// <summary>
    /// Copies the current color's values onto the player every frame, so a color change through
    /// ColorSlot takes effect on the next Update.
    /// </summary>
    private void UpdateColorAbilities()
    {
        #region 更新UI

        nowWtColor = ColorSlot.nowColor.theColor;
        doubleJumpUnlocked = ColorSlot.nowColor.doubleJump;
        stats.attackDamage = ColorSlot.nowColor.AttackDamage;
        #endregion
    }

    private void HandleCentralAiming()
    {
        if (moveInput != Vector2.zero)
        {
            aimDirection = moveInput.normalized;
        }
        // Setting right turns the fire point toward the aim direction; with no input it keeps
        // pointing the way the player last moved.
        combat.firepoint.right = aimDirection;
    }
    #endregion

    #region OnTrigger

    private void OnCollisionEnter2D(Collision2D collision)
    {
        combat.hook?.OnPlayerCollision(collision.gameObject);
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        //ダメージ処理
        if (other.CompareTag(deadZoneTag))
        {       
            // Entering a dead zone only zeroes health; the switch to the dead state happens in the
            // next Update.
            stats.currentHealth = 0f;

        }
    }



    private void OnTriggerExit2D(Collider2D other)
    {
    }
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("ColorSource"))
        {
            InColorSource = true;
            return;
        }
        else
        {
            InColorSource = false;
        }
    }
    #endregion
    #region Others
    public void AnimationTrigger()
    {
        StateMachine.currentState?.AnimationTrigger();
    }


    public void CheckFlip()
    {
        // Zero horizontal input leaves the facing unchanged.
        if (moveInput.x > 0 && !isFacingRight)
        {
            Flip();
        }
        else if (moveInput.x < 0 && isFacingRight)
        {
            Flip();
        }
    }

    private void Flip()
    {
        isFacingRight = !isFacingRight;
        // Turning 180 degrees about Y mirrors the whole hierarchy, children included, not just the
        // sprite.
        transform.Rotate(0f, 180f, 0f);
    }

    public void SetRespawnPoint(Transform newRespawnPoint)
    {
        currentRespawnPoint = newRespawnPoint;
    }


    //攻撃コンボの時間
    public void StartComboWindow(float windowTime)
    {
        comboWindowTimer = windowTime;
    }
    //コンボボードを解除
    public void ResetCombo()
    {
        comboCounter = 0;
    }
    //コンボボード
    public void IncrementCombo()
    {
        comboCounter++;
    }
    //TIMER設定
    void UpdateComboWindow()
    {
        // A window of zero or less is inactive and never resets the combo. Example:
        // StartComboWindow(0.4) followed by 0.4 seconds of frames takes the timer to zero or below
        // and sets comboCounter to 0.
        if (comboWindowTimer > 0)
        {
            comboWindowTimer -= Time.deltaTime;
            if (comboWindowTimer <= 0)
            {
                ResetCombo();
            }
        }
    }

    public void Die() 
    {
        if (isDead) return; // 防止多次执行
        // Setting the flag before changing state also makes Update skip every later frame.
        isDead = true;

        // 切换到死亡状态
        StateMachine.ChangeState(DeadState);
    }

    public void ReloadScene()
    {
        // Time.timeScale is static and survives a scene load, so it is reset to normal speed
        // before reloading.
        Time.timeScale = 1.0f;
        //シーンの再読み込み
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    public void Onflashing()
    {
        rd.material = OnHitFx;
    }
    public void ReturnMat()
    {
        rd.material = Origin;
    }

    public void ReturnIdle()
    {
        StateMachine.currentState.Exit();
        StateMachine.ChangeState(idleState);
    }
    /// <summary>
    /// Searches the controller's clips by exact name and returns the length in seconds of the first
    /// match.
    /// </summary>
    public float GetAnimationClipDuration(string clipName)
    {
        AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;

        foreach (var clip in clips)
        {
            if (clip.name == clipName)
            {
                return clip.length;
            }
        }
        return 0f; // 如果找不到返回 0
    }






    #endregion
    private void LoadAndSetColor(string colorName)
    {
        // 从 Resources 加载 wtColor 资源
        wtColor newColor = Resources.Load<wtColor>("PlayerTesting/wtColors/" + colorName);

        if (newColor != null)
        {
            ColorSlot.SetColor(newColor);
            Debug.Log("当前颜色切换为：" + newColor.theColor);
        }
        else
        {
            Debug.LogWarning("未找到颜色：" + colorName + "，请检查路径和资源名称");
        }
    }

    #region colorsource方法
    private void AttemptToAbsorbFromFeet()
    {
        if (colorSourceTileMap == null || feetPosition == null)
        {
            Debug.LogError("请在Inspector中设置ColorSourceTileMap和FeetPosition！");
            return;
        }

        // The cell checked is 1.5 world units below the feet transform.
        Vector3 positionToCheck = new Vector3(feetPosition.position.x, feetPosition.position.y - 1.5f, feetPosition.position.z);

        Vector3Int footCell = colorSourceTileMap.WorldToCell(positionToCheck);

        // An empty cell or a tile of another type gives null, and nothing happens.
        var tile = colorSourceTileMap.GetTile(footCell) as ColorSourceTile;

        if (tile != null)
        {
            SlimeColor targetColor = tile.colorToProvide;

            if (PlayerProcessManager.Instance.IsColorUnlocked(targetColor))
            {
                // The asset name is wt followed by the enum value's name, so a color named N loads
                // wtN; a locked color is only logged.
                LoadAndSetColor("wt" + targetColor.ToString());
                Debug.Log("在脚下格子 " + footCell + " 成功吸收了颜色: " + targetColor.ToString());
            }
            else
            {
                Debug.Log("脚下的颜色 " + targetColor.ToString() + " 尚未被激活！");
            }
        }
    }

    private void return2NoneColor()
    {
    }



    #endregion


    #region Tp方法

    private void Teleporting()
    {
        //場所を更新する
        if (isUsingPressed)
        {
            // The player's own cell on interactiveTilemap must hold a TeleportTile. Its
            // destinationId is looked up in TeleportManager, and an unknown id leaves the player
            // where they are.
            Vector3Int currentPlayerCell = interactiveTilemap.WorldToCell(transform.position);
            var tile = interactiveTilemap.GetTile(currentPlayerCell) as TeleportTile;
            if (tile != null)
            {
                int destId = tile.destinationId;
                //データマネージャに何処に行くかを問い合わせる
                Transform destination = TeleportManager.Instance.GetDestination(destId);
                if (destination != null)
                {
                    transform.position = destination.position;
                    Debug.Log("已传送到目标点 " + destId);
                }
            }
        }
    }
    #endregion



    public void HandlePuzzleInteraction()
    {
        if (M3Tile != null)
        {
            string color = nowWtColor;
            // Passes the player's position, a radius of 2 and the current color name that
            // UpdateColorAbilities copied from ColorSlot.
            M3Tile.DestroyTilesInRadius(transform.position, 2, color);
            
        }
    }

    #region plus special method

    public void Crawl()
    {
        // Example: a base jump force of 20 becomes about 11.1 while crouching.
        jumpForce =  _jumpForce/ 1.8f;
    }

    #endregion

    public void CDsys(ref float cd)
    {
        if(cd > 0)
        {
            // A timer can end slightly below zero after this subtraction, and the next call clamps
            // it to exactly 0. Example: 0.03 with a step of 0.02 goes to 0.01, then -0.01, then 0.
            cd -= Time.fixedDeltaTime;
        }
        else
        {
            cd = 0;
        }
    }
}

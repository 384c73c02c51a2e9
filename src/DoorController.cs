/*
 * Opens a tile door when a player who holds the required key uses it inside this trigger. It turns
 * its own position into a rectangle of cells and has TileInteractionManager remove them,
 * optionally starts a boss and activates the listed enemies, then starts a camera sequence 0.3
 * seconds later. Its collider is then disabled so this runs once. Deaths of listed enemies arrive
 * through Enemy.OnEnemyDied, and when none remain the door object is deactivated.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class DoorController : MonoBehaviour
{
    [Header("门的数据 (在此配置)")]
    [Tooltip("打开这扇门需要的钥匙")]
    [SerializeField] private KeyData requiredKey;
    public string tipMessage;
    public bool isUsingPress=false;
    public ChasingCameraData TheEnemy;
    public ChasingCameraData TheRoom;

    [Header("管理器引用")]
    [Tooltip("将场景中挂载了TileInteractionManager脚本的那个Tilemap拖到这里")]
    [SerializeField] private TileInteractionManager interactionManager;

    [Tooltip("以控制器为中心，定义门的相对范围")]
    [SerializeField] private Vector2Int doorSize = new Vector2Int(1, 3);
    [Tooltip("范围的中心点偏移")]
    [SerializeField] private Vector2 doorPivot = new Vector2(0.5f, 0.5f);

    [Header("BOSS 触发设置")]
    [Tooltip("将场景中的BOSS对象（挂载了BossCombat脚本的那个）拖到这里")]
    [SerializeField] private BossCombat bossToActivate;

    [Header("敌人激活设置")]
    [Tooltip("如果要激活一批敌人(小BOSS)，将他们在场景中的根对象拖到这里")]
    [SerializeField] private System.Collections.Generic.List<GameObject> enemiesToActivate;
    /// <summary>
    /// Set to the list's count in ActivateEnemies and lowered by one for each matching death in
    /// HandleEnemyDied.
    /// </summary>
    private int enemiesRemaining;

    /// <summary>
    /// Runs every physics step while the player stays inside, so the unlock fires on the first step
    /// in which the key is owned and Use is held.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
        if (!other.CompareTag("Player")) return;

        if (interactionManager == null || requiredKey == null)
        {
            Debug.LogError("DoorController没有设置InteractionManager或RequiredKey的引用！", this);
            return;
        }

        if (PlayerProcessManager.Instance.HasKey(requiredKey))
        {
            // Holding the key is not enough: the player's Use input must also be held.
            if (!other.gameObject.GetComponent<Player>().isUsingPressed) return;
            // 1. 将控制器的世界坐标，转换为Tilemap的格子坐标
            Vector3Int controllerCellPos = interactionManager.GetComponent<Tilemap>().WorldToCell(transform.position);

            // 2. 根据格子坐标、门的尺寸和中心点，计算出门的【绝对范围】
            int startX = controllerCellPos.x - Mathf.FloorToInt(doorSize.x * doorPivot.x);
            int startY = controllerCellPos.y - Mathf.FloorToInt(doorSize.y * doorPivot.y);
            // Example: controller cell (10, 5), size (1, 3) and pivot (0.5, 0.5) give startX 10 -
            // floor(0.5) = 10 and startY 5 - floor(1.5) = 4, so the door covers x 10 and y 4 to 6
            // on layer 0.
            BoundsInt dynamicDoorBounds = new BoundsInt(startX, startY, 0, doorSize.x, doorSize.y, 1);

            // 3. 用计算出来的准确范围，去命令管理器拆卸墙
            interactionManager.AttemptToUnlockDoor(requiredKey, dynamicDoorBounds, other.gameObject);
            
            // BOSS 激活逻辑
            if (bossToActivate != null)
            {
                Debug.Log("<color=red>门已打开，启动BOSS战斗！</color>");
                bossToActivate.StartBossPattern();
            }
            
            // 敌人激活逻辑
            if (enemiesToActivate.Count > 0)
            {
                Debug.Log($"<color=orange>门已打开，激活 {enemiesToActivate.Count} 个敌人！</color>");
                ActivateEnemies();
            }
            
            // The camera sequence starts 0.3 seconds after the unlock, not in this step.
            Invoke(nameof(changeCamera2other), 0.3f);
            // 拆卸墙后，禁用碰撞体，防止重复触发
            GetComponent<Collider2D>().enabled = false;
        }
    }

    void Update()
    {
    }

    void OnEnable()
    {
        Enemy.OnEnemyDied += HandleEnemyDied;
    }

    void OnDisable()
    {
        Enemy.OnEnemyDied -= HandleEnemyDied;
    }

    private void ActivateEnemies()
    {
        enemiesRemaining = enemiesToActivate.Count;

        foreach (var enemyRoot in enemiesToActivate)
        {
            if (enemyRoot != null)
            {
                enemyRoot.SetActive(true);
            }
        }
    }

    private void HandleEnemyDied(Enemy diedEnemy)
    {
        // Only deaths of listed objects count. Deactivating the door at zero also fires OnDisable,
        // which drops this subscription.
        if (enemiesToActivate.Contains(diedEnemy.gameObject))
        {
            enemiesRemaining--;
            Debug.Log($"一个由门 [{this.name}] 控制的敌人死亡了，还剩 {enemiesRemaining} 个。");

            if (enemiesRemaining <= 0)
            {
                Debug.Log($"<color=green>所有由门 [{this.name}] 控制的敌人都已死亡！门现在可以被摧毁或打开。</color>");
                this.gameObject.SetActive(false);
            }
        }
    }
    

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("Player"))
        {
            if (interactionManager == null || requiredKey == null) return;
            // Only players without the key get the tip bubble, which stays for 3 seconds.
            if (!PlayerProcessManager.Instance.HasKey(requiredKey))
            {
                if (SpeechBubbleManager.Instance != null)
                {
                    SpeechBubbleManager.Instance.ShowBubble(other.transform, tipMessage, 3f);
                }
            }
        }
    }
    void OnDrawGizmosSelected()
    {
        // 这个方法现在也使用相同的数据源来绘制准确的范围
        if (interactionManager != null)
        {
            Tilemap tilemap = interactionManager.GetComponent<Tilemap>();
            if (tilemap == null) return;

            Vector3Int controllerCellPos = tilemap.WorldToCell(transform.position);
            // Uses the same bounds math as OnTriggerStay2D, so the editor outline matches the
            // cells that get removed.
            int startX = controllerCellPos.x - Mathf.FloorToInt(doorSize.x * doorPivot.x);
            int startY = controllerCellPos.y - Mathf.FloorToInt(doorSize.y * doorPivot.y);
            BoundsInt dynamicDoorBounds = new BoundsInt(startX, startY, 0, doorSize.x, doorSize.y, 1);

            Gizmos.color = Color.cyan;
            Vector3 worldMin = tilemap.CellToWorld(dynamicDoorBounds.position);
            // On a single-layer tilemap the box is the cell size times the door's cell counts;
            // otherwise it spans in world space from the first corner to the cell just past the
            // opposite corner.
            Vector3 tileSize = (tilemap.size.z == 1) ? new Vector3(tilemap.cellSize.x * dynamicDoorBounds.size.x, tilemap.cellSize.y * dynamicDoorBounds.size.y, tilemap.cellSize.z) : tilemap.CellToWorld(dynamicDoorBounds.position + dynamicDoorBounds.size) - worldMin;
            // DrawWireCube takes a center, so half the size is added to the lower corner.
            Gizmos.DrawWireCube(worldMin + tileSize / 2f, tileSize);
        }
    }
    public void changeCamera2other()
    {
        GameFeelManager.Instance.StartLookAtSequence(TheEnemy,TheRoom,2f);
    }
    
}

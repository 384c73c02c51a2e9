/*
 * Checkpoint trigger: when a collider tagged Player enters, it registers itself with GameManager
 * as the last active save point and exposes respawnPoint.
 */
using UnityEngine;

public class SavePoint : MonoBehaviour
{
    [Tooltip("此存档点的唯一ID，用于识别和保存")]
    public string savePointID = "DefaultSavePoint";

    [Tooltip("玩家重生时精确的位置和朝向。如果为空，默认为此GameObject本身。")]
    public Transform respawnPoint;

    private void Awake()
    {
        if (respawnPoint == null)
        {
            respawnPoint = this.transform;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            GameManager.Instance.SetLastActiveSavePoint(this);
            Debug.Log("玩家激活了存档点：" + savePointID);
        }
    }

    private void OnDrawGizmos()
    {
        // Awake does not run in edit mode, so there the gizmo shows only when respawnPoint is
        // assigned in the inspector.
        if (respawnPoint != null)
        {
            // 绘制一个绿色的小球表示重生点
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(respawnPoint.position, 0.5f);
            // 绘制一个箭头表示朝向
            Gizmos.DrawRay(respawnPoint.position, respawnPoint.forward * 1f);
        }
    }
}

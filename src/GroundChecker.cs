/*
 * Reports ground contact by testing a small circle at a foot point against the ground layers.
 */
using UnityEngine;

public class GroundChecker : MonoBehaviour
{
    public Transform checkPoint;   // 检测点（脚下）
    public float checkRadius = 0.2f;
    public LayerMask groundLayer;  // 地面层

    // 检测点范围内是否有地面
    public bool IsGrounded => Physics2D.OverlapCircle(checkPoint.position, checkRadius, groundLayer) != null;
}

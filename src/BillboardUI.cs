/*
 * Each frame after cameras have moved, keeps this object upright and turned only around Y to match
 * the main camera's yaw; pitch and roll are discarded.
 */
using UnityEngine;

public class BillboardUI : MonoBehaviour
{
    private Camera mainCamera;

    void Awake()
    {
        // 获取对主摄像机的引用
        mainCamera = Camera.main;
        // Without a camera tagged MainCamera, LateUpdate does nothing and the object keeps its
        // rotation.
        if (mainCamera == null)
        {
            Debug.LogWarning("BillboardUI: 主摄像机未找到！请确保你的主摄像机在 Inspector 中被标记为 'MainCamera' Tag。");
        }
    }

    // 使用 LateUpdate，确保在摄像机完成所有移动后再进行朝向计算
    void LateUpdate()
    {
        if (mainCamera != null)
        {
            // 获取摄像机在世界空间中的欧拉角
            Vector3 cameraEulerAngles = mainCamera.transform.eulerAngles;

            // 将UI对象的旋转设置为：X和Z轴为0（平躺在地面上），但Y轴跟随摄像机
            // 这样UI的“正面”会始终朝向摄像机正下方投射的点
            transform.rotation = Quaternion.Euler(0, cameraEulerAngles.y, 0);
        }
    }
}

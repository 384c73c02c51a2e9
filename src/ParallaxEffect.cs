/*
 * Moves a background layer sideways by a fraction of the main camera's movement each frame, so the
 * layer seems farther away than the scene.
 */
using UnityEngine;

public class ParallaxEffect : MonoBehaviour
{
    [Tooltip("主摄像机的Transform引用，脚本会自动寻找")]
    private Transform cameraTransform;

    [Tooltip("视差效果的强度因子。0代表完全不动（如天空），1代表与摄像机同步移动。值越小，感觉越远。")]
    [Range(0f, 1f)]
    public float parallaxFactor;

    // 记录上一帧摄像机的位置
    private Vector3 lastCameraPosition;

    void Start()
    {
        // 在游戏开始时获取主摄像机
        cameraTransform = Camera.main.transform;
        lastCameraPosition = cameraTransform.position;
    }

    /// <summary>
    /// Only the x movement is used. Example: the camera moves 2 units and the factor is 0.25, so
    /// the layer moves 0.5 and appears to fall 1.5 units behind.
    /// </summary>
    void LateUpdate()
    {
        // 关键步骤：在所有物体都移动完毕后再计算视差

        // 1. 计算摄像机上一帧到这一帧移动了多远
        float deltaX = (cameraTransform.position - lastCameraPosition).x * parallaxFactor;

        // 2. 让背景自己移动这段距离
        transform.Translate(new Vector3(deltaX, 0, 0));

        // 3. 更新下一帧比较用的位置记录
        lastCameraPosition = cameraTransform.position;
    }
}

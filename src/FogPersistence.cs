/*
 * Builds a fog-of-war mask that keeps what has been revealed. Start takes the fog camera's
 * assigned texture as the persistent mask and clears it to black. It also creates a matching
 * scratch texture and disables the camera so it renders only on request. Each LateUpdate renders
 * the camera by hand into the scratch texture, then blits it onto the persistent one through
 * accumulateMaterial. Areas revealed in earlier frames therefore stay revealed.
 */
using UnityEngine;

public class FogPersistence : MonoBehaviour
{
    [Tooltip("用来揭示迷雾的物体（通常是玩家或其子对象）")]
    public Transform revealer;
    [Tooltip("专门渲染迷雾遮罩的相机")]
    public Camera fogCamera;
    [Tooltip("把本帧揭示的区域叠加进持久纹理的材质（混合取较亮者，如 BlendOp Max）")]
    public Material accumulateMaterial;

    // 这些变量将由脚本在代码中自动管理
    private RenderTexture tempRT;
    /// <summary>
    /// Taken from the camera's own output setting rather than created here, so OnDestroy releases
    /// only tempRT.
    /// </summary>
    private RenderTexture persistentFogRT;

    void Start()
    {
        // 1. 检查必要组件
        if (revealer == null || fogCamera == null)
        {
            Debug.LogError("FogPersistence: 请在Inspector中设置Revealer和Fog Camera!");
            this.enabled = false;
            return;
        }

        // 2. 自动获取在Fog_Camera上设置好的主RenderTexture
        persistentFogRT = fogCamera.targetTexture;
        if (persistentFogRT == null)
        {
            Debug.LogError("Fog_Camera 没有设置 Output Texture!");
            this.enabled = false;
            return;
        }

        // 3. 在代码中创建出我们需要的临时RT
        tempRT = new RenderTexture(persistentFogRT.width, persistentFogRT.height, 0, persistentFogRT.format);

        // 4. 初始清屏
        RenderTexture.active = persistentFogRT;
        GL.Clear(true, true, Color.black);
        RenderTexture.active = null;

        // 5. 禁用相机的自动渲染
        fogCamera.enabled = false;
    }

    void LateUpdate()
    {
        // 如果没有目标，则不执行
        if (revealer == null) return;

        // =========== 一帧的完整流程 ===========

        // 1. 将相机的输出目标临时切换到我们的 tempRT
        fogCamera.targetTexture = tempRT;

        // 2. 清空 tempRT
        RenderTexture.active = tempRT;
        // Cleared to transparent each frame so the scratch texture holds only this frame's view
        // before it is merged.
        GL.Clear(true, true, Color.clear);

        // 3. 将相机画面渲染到 tempRT
        fogCamera.Render();

        // 4. (核心) 将 tempRT 的结果叠加到 persistentFogRT (保证了持久化)
        Graphics.Blit(tempRT, persistentFogRT, accumulateMaterial);

        // 5. 将相机的输出目标恢复为 null (渲染到屏幕)
        fogCamera.targetTexture = null;
        RenderTexture.active = null;
    }

    void OnDestroy()
    {
        // 清理资源 (只清理我们自己创建的RT)
        if (tempRT != null)
        {
            Destroy(tempRT);
        }
    }
}

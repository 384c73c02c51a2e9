/*
 * Makes text rise at moveSpeed every frame. After fadeOutTime seconds its alpha falls linearly
 * from the starting alpha, and the object destroys itself once alpha reaches zero.
 */
using UnityEngine;
using TMPro; // 必须引入此命名空间来使用 TextMeshPro 组件

public class FloatingTextEffect : MonoBehaviour
{
    public float moveSpeed = 1f;
    public float fadeOutTime = 1f;
    /// <summary>
    /// With a fadeSpeed of zero, alpha stays at its start and the text never destroys itself.
    /// </summary>
    public float fadeSpeed = 1f;

    // 内部组件和状态
    private TextMeshPro textMesh;
    private float timeElapsed = 0f;
    private Color startColor;

    void Awake()
    {
        // 获取自身的 TextMeshPro 组件
        textMesh = GetComponent<TextMeshPro>();
        // 记录初始颜色
        startColor = textMesh.color;
    }

    void Update()
    {
        // 1. 每帧向上移动
        transform.position += Vector3.up * moveSpeed * Time.deltaTime;

        // 2. 计时器，判断是否到了开始淡出的时候
        timeElapsed += Time.deltaTime;
        if (timeElapsed >= fadeOutTime)
        {
            // 3. 计算当前的 Alpha 值 (透明度)
            float newAlpha = startColor.a * (1 - (timeElapsed - fadeOutTime) * fadeSpeed);
            // 更新文本颜色为新的透明度
            textMesh.color = new Color(startColor.r, startColor.g, startColor.b, newAlpha);

            // 4. 当文本完全透明时，销毁自己
            if (newAlpha <= 0f)
            {
                Destroy(gameObject);
            }
        }
    }
}

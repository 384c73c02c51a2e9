/*
 * Shows timed text over a target: it creates a TextMeshPro object at the target's position plus an
 * offset and destroys it after the given number of seconds.
 */
using TMPro;
using UnityEngine;

public class SpeechBubbleManager : MonoBehaviour
{
    public static SpeechBubbleManager Instance { get; private set; }

    [Header("气泡设置")]
    public Vector3 offset = new Vector3(0f, 1.5f, 0f); // 目标头顶的偏移

    void Awake()
    {
        Instance = this;
    }

    // 在目标头顶显示一段文字，seconds 秒后消失
    public void ShowBubble(Transform target, string text, float seconds)
    {
        GameObject obj = new GameObject("SpeechBubble");
        obj.transform.position = target.position + offset;
        // As a child of the target, the bubble also goes away if the target is destroyed first.
        obj.transform.SetParent(target); // 保持世界坐标，跟随目标

        TextMeshPro tmp = obj.AddComponent<TextMeshPro>();
        tmp.text = text;

        Destroy(obj, seconds);
    }
}

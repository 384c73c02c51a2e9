/*
 * Adds one icon to a layout container for each key-collected event raised by PlayerProcessManager,
 * and listens only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeyDisplayUI : MonoBehaviour
{
    [Tooltip("钥匙图标的UI预制体（一个带有Image组件的对象）")]
    [SerializeField] private GameObject keyIconPrefab;
    
    [Tooltip("用来放置钥匙图标的容器（一个带有布局组件的Panel）")]
    [SerializeField] private Transform iconContainer;

    void OnEnable()
    {
        // 订阅事件：每当有钥匙被收集时，AddKeyIcon方法就会被调用
        // 这一行是实现UI自动更新的核心连接
        PlayerProcessManager.OnKeyCollected += AddKeyIcon;
    }

    void OnDisable()
    {
        // 取消订阅：当UI对象被禁用或销毁时，取消订阅以防出错
        PlayerProcessManager.OnKeyCollected -= AddKeyIcon;
    }

    private void AddKeyIcon(KeyData collectedKey)
    {
        // Missing references skip the icon without any message.
        if (keyIconPrefab == null || iconContainer == null) return;
        
        // 根据预制体，在指定的容器中创建一个新的图标UI
        Image newIcon = Instantiate(keyIconPrefab, iconContainer).GetComponent<Image>();

        // If the key has no icon or the prefab has no Image, the new object keeps the prefab's own
        // look.
        if (newIcon != null && collectedKey.keyIcon != null)
        {
            newIcon.sprite = collectedKey.keyIcon;
            newIcon.color = collectedKey.keyColor; // 应用钥匙数据中定义的颜色
        }
    }
}

/*
 * Persistent singleton that tracks player progress: which SlimeColor abilities are unlocked and
 * which key IDs are held. UnlockColor and CollectKey change that state and show a speech bubble
 * over the assigned player. CollectKey also raises the static OnKeyCollected event once for each
 * new key ID. IsColorUnlocked and HasKey read the state back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerProcessManager : MonoBehaviour
{
    public static PlayerProcessManager Instance { get; private set; }
    public static event Action<KeyData> OnKeyCollected;
    private Dictionary<SlimeColor , bool> unlockedColors = new Dictionary<SlimeColor , bool>();  //存储颜色是否被激活
    private HashSet<string> collectedKeyIds = new HashSet<string>();          // 存储已获得的钥匙ID
    public Player player;

    void Awake()
    {
        // A second instance destroys its own GameObject, and the first instance is kept across
        // scene loads.
        if(Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        // Every enum value starts locked, so IsColorUnlocked reports false for each color until
        // UnlockColor sets it.
        foreach(SlimeColor colorEnum in System.Enum.GetValues(typeof(SlimeColor)))
        {
            unlockedColors[colorEnum] = false;
        }
    }

    public void Update()
    {
        
    }

    public void UnlockColor(SlimeColor colorToUnlock)
    {
        unlockedColors[colorToUnlock] = true;

        string colorName = colorToUnlock.ToString();
        string hexColor = GetColorTag(colorToUnlock);
        // Rich-text tags: the color name is tinted with the tag from GetColorTag, and the rest of
        // the text is black.
        string message = $"<color=black>Now I get <color={hexColor}>{colorName}<color=black> Ability";
        Debug.Log($"已解锁 {colorName} 能力。生成的提示信息: {message}");

        if (SpeechBubbleManager.Instance != null)
        {
            // Needs player to be assigned; the bubble stays for 3 seconds.
            SpeechBubbleManager.Instance.ShowBubble(player.transform, message, 3f);
        }
    }
    public bool IsColorUnlocked(SlimeColor colorToCheck)
    {
        return unlockedColors.ContainsKey(colorToCheck) && unlockedColors[colorToCheck];
    }
    public void CollectKey(KeyData key)
    {
        if (key == null || string.IsNullOrEmpty(key.keyId))
        {
            return;
        }

        // An ID that is already held makes Add return false, so the log, the event and the bubble
        // run only the first time.
        if (collectedKeyIds.Add(key.keyId)) // HashSet的Add方法：如果元素已存在则返回false
        {
            Debug.Log($"<color=yellow>获得了钥匙: {key.keyId}</color>");
            OnKeyCollected?.Invoke(key); // 触发事件，通知视觉系统

            string colorName = key.keyId;
            
            string hexColor = key.keyId;
            string message = $"<color=black>Now I get <color={hexColor}>{colorName}<color=black> Key";
            if (SpeechBubbleManager.Instance != null)
            {
                SpeechBubbleManager.Instance.ShowBubble(player.transform, message, 3f);
            }
        }
    }

    public bool HasKey(KeyData key)
    {
        if (key == null || string.IsNullOrEmpty(key.keyId))
        {
            return false;
        }
        return collectedKeyIds.Contains(key.keyId);
    }
    /// <summary>
    /// Maps a color to a rich-text color name, and any color not listed falls back to white.
    /// </summary>
    string GetColorTag(SlimeColor color)
    {
        switch (color)
        {
            case SlimeColor.Red :return "red";
            case SlimeColor.Green : return "green";
            case SlimeColor.Blue : return "blue";
            case SlimeColor.Yellow : return "yellow";
            default : return "white";
        }
    }
}

/*
 * Scene registry that maps teleport ids to destination transforms. It is filled once in Awake from
 * every TeleportDestination found and is queried through GetDestination.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeleportManager : MonoBehaviour
{
    // 使用单例模式，方便瓦片自身查找
    public static TeleportManager Instance;

    // 这个字典会存储场景中所有的目标点
    private Dictionary<int, Transform> destinations = new Dictionary<int, Transform>();

    void Awake()
    {
        // Set without any check, so the last manager to awake becomes Instance.
        Instance = this;
        // 在游戏开始时，自动扫描场景中的所有注册点
        RegisterAllDestinations();
    }

    /// <summary>
    /// FindObjectsOfType skips inactive objects and sees only what exists at Awake, so destinations
    /// added later are not registered.
    /// </summary>
    void RegisterAllDestinations()
    {
        // 查找场景中所有带有 TeleportDestination 组件的对象
        TeleportDestination[] allDestinations = FindObjectsOfType<TeleportDestination>();

        foreach (var dest in allDestinations)
        {
            // When an id is duplicated, the first destination found is kept.
            if (!destinations.ContainsKey(dest.id))
            {
                destinations.Add(dest.id, dest.transform);
                Debug.Log($"已注册传送目标点: ID={dest.id}, 位置={dest.transform.position}");
            }
            else
            {
                Debug.LogWarning($"场景中存在重复的传送目标ID: {dest.id}");
            }
        }
    }

    // 当玩家踩到瓦片时，会调用这个方法来找到目的地
    public Transform GetDestination(int id)
    {
        if (destinations.ContainsKey(id))
        {
            return destinations[id];
        }

        Debug.LogError($"找不到ID为 {id} 的传送目标点！");
        return null;
    }
}

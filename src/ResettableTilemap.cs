/*
 * Records which tile is in each occupied cell when the object awakes. ResetToInitialState wipes
 * the tilemap and writes that record back, so tiles added later are removed and removed tiles
 * return.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using System.Collections.Generic;

// 这个组件必须挂载在带有Tilemap组件的GameObject上
[RequireComponent(typeof(Tilemap))]
public class ResettableTilemap : MonoBehaviour
{
    // 用于存储初始状态的私有变量
    private Tilemap tilemap;
    private Dictionary<Vector3Int, TileBase> initialTiles = new Dictionary<Vector3Int, TileBase>();

    // Awake()方法在脚本实例被加载或激活时调用，非常适合用来保存初始状态
    void Awake()
    {
        tilemap = GetComponent<Tilemap>();

        // 遍历地图包围盒内的所有格子
        foreach (var pos in tilemap.cellBounds.allPositionsWithin)
        {
            // Only the tile asset in each cell is stored, found by scanning every cell inside
            // cellBounds.
            if (tilemap.HasTile(pos))
            {
                // 记录下每一个有瓦片的格子的位置和类型
                initialTiles.Add(pos, tilemap.GetTile(pos));
            }
        }
    }

    /// <summary>
    /// 将这个Tilemap重置到游戏开始时的初始状态。
    /// </summary>
    public void ResetToInitialState()
    {
        // 1. 先清空地图上的所有瓦片（无论是被玩家画的还是原有的）
        tilemap.ClearAllTiles();

        // 2. 遍历我们最开始记录下的初始瓦片列表
        foreach (var kvp in initialTiles)
        {
            // 3. 将清空的格子设置回初始的瓦片类型
            tilemap.SetTile(kvp.Key, kvp.Value);
        }

        // A TilemapCollider2D on the object, if there is one, is switched back on as part of the
        // reset.
        if (gameObject.GetComponent<TilemapCollider2D>() != null)
        {
            gameObject.GetComponent<TilemapCollider2D>().enabled = true;
        }

        Debug.Log($"Tilemap [{gameObject.name}] 已被重置到初始状态。");
    }
}

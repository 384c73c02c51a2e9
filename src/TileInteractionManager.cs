/*
 * Edits the tilemap on the same object: it clears coloured match-3 tiles near a point, and clears
 * a whole door area once the player holds the key.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

[RequireComponent(typeof(Tilemap))]
public class TileInteractionManager : MonoBehaviour
{
    private Tilemap tilemap;

    void Awake()
    {
        tilemap = GetComponent<Tilemap>();
    }

    // 消除半径内与玩家颜色相同的三消瓦片
    public void DestroyTilesInRadius(Vector3 center, float radius, string colour)
    {
        // CellToWorld gives a cell's corner, so half a cell is added to measure from the cell's
        // centre.
        Vector3 halfCell = tilemap.cellSize / 2f;
        foreach (Vector3Int cell in tilemap.cellBounds.allPositionsWithin)
        {
            Match3Tiles tile = tilemap.GetTile(cell) as Match3Tiles;
            // The tile's MatchingColor is compared by its string form, so colour must be spelled
            // exactly as that value prints.
            if (tile == null || tile.MatchingColor.ToString() != colour) continue;

            // 只比较平面距离
            if (Vector2.Distance(tilemap.CellToWorld(cell) + halfCell, center) <= radius)
            {
                tilemap.SetTile(cell, null);
            }
        }
    }

    // 持有钥匙时拆除门范围内的瓦片
    public void AttemptToUnlockDoor(KeyData key, BoundsInt bounds, GameObject player)
    {
        if (!PlayerProcessManager.Instance.HasKey(key)) return;

        // Every cell in the bounds is cleared whatever tile it holds, and the key is not taken
        // away here.
        foreach (Vector3Int pos in bounds.allPositionsWithin)
        {
            tilemap.SetTile(pos, null);
        }
        Debug.Log($"<color=green>{player.name} 用钥匙 {key.keyId} 打开了门</color>");
    }
}

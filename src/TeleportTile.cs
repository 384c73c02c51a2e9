/*
 * Tile asset that holds its own teleport id and the id of the destination it sends to.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

[CreateAssetMenu(fileName = "NewTeleportTile", menuName = "My Game Tiles/Teleport Tile")]
public class TeleportTile : Tile
{
    [Header("传送点设置")]
    [Tooltip("这个传送点自己的ID")]
    public int myId;

    [Tooltip("这个传送点要传送到的目标ID")]
    public int destinationId;
}

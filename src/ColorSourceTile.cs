/*
 * Tile asset that carries a SlimeColor, set per asset in the inspector.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

[CreateAssetMenu(fileName = "New ColorSourceTile", menuName = "My Game Tiles/Color Source Tile")]
public class ColorSourceTile : Tile
{
    [Header("颜色源设置")]
    public SlimeColor colorToProvide;
}

/*
 * Tile asset whose only data is the SlimeColor it matches.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

[CreateAssetMenu(fileName = "NewTeleportTile", menuName = "My Game Tiles/Match3Tiles")]
public class Match3Tiles : Tile
{
    public SlimeColor MatchingColor;
}

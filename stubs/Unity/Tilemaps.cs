// Stand-in for the Unity engine, so that the project's scripts run outside Unity:
// tiles, tilemaps and the tilemap collider (a box per tile).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject { }
    public class Tile : TileBase { }

    public class Tilemap : Component
    {
        readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();
        /// <summary>
        /// Cells are always 1 by 1 here, while Unity takes the cell size from the parent Grid.
        /// </summary>
        public Vector3 cellSize => new Vector3(1, 1, 0);

        public Vector3Int WorldToCell(Vector3 position)
        {
            // Only the tilemap's position shifts the cells. Its rotation and scale are ignored,
            // whereas Unity applies them.
            Vector3 p = position - transform.position;
            return new Vector3Int(Mathf.FloorToInt(p.x / cellSize.x), Mathf.FloorToInt(p.y / cellSize.y), 0);
        }

        public Vector3 CellToWorld(Vector3Int cell) => transform.position + new Vector3(cell.x * cellSize.x, cell.y * cellSize.y);
        public TileBase GetTile(Vector3Int cell) => tiles.TryGetValue(cell, out var t) ? t : null;
        public bool HasTile(Vector3Int cell) => tiles.ContainsKey(cell);
        public void ClearAllTiles() => tiles.Clear();

        public void SetTile(Vector3Int cell, TileBase tile)
        {
            if (tile == null) tiles.Remove(cell);
            else tiles[cell] = tile;
        }

        public BoundsInt cellBounds
        {
            get
            {
                if (tiles.Count == 0) return new BoundsInt();
                int minX = tiles.Keys.Min(c => c.x), minY = tiles.Keys.Min(c => c.y);
                return new BoundsInt(minX, minY, 0, tiles.Keys.Max(c => c.x) - minX + 1, tiles.Keys.Max(c => c.y) - minY + 1, 1);
            }
        }

        public Vector3Int size => cellBounds.size;
    }

    public class TilemapCollider2D : Collider2D
    {
        internal override IEnumerable<Box> BoxesNear(Box area)
        {
            var map = GetComponent<Tilemap>();
            Vector3Int from = map.WorldToCell(new Vector3(area.minX, area.minY)), to = map.WorldToCell(new Vector3(area.maxX, area.maxY));
            for (int x = from.x; x <= to.x; x++)
                for (int y = from.y; y <= to.y; y++)
                {
                    var cell = new Vector3Int(x, y, 0);
                    if (map.HasTile(cell)) yield return new Box(map.CellToWorld(cell) + map.cellSize / 2f, map.cellSize);
                }
        }
    }
}

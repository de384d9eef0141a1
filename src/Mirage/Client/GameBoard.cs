/*
 * Stores a board's tiles twice: in a list kept in the order they were added, for index access, and
 * in a map keyed by coordinates, for lookups. The width and height are recorded as given and are
 * not checked against the tiles.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Client.Board;

namespace Pelsara.Mirage.Client
{
    public class GameBoard
    {
        private int width;
        private int height;
        private string boardId;
        private List<Tile> tiles = new List<Tile>();
        private Dictionary<IntVector2, Tile> tilesByLocation = new Dictionary<IntVector2, Tile>();

        public GameBoard(int width, int height, string boardId)
        {
            this.width = width;
            this.height = height;
            this.boardId = boardId;
        }

        public int Count
        {
            get { return tiles.Count; }
        }

        public Tile this[int index]
        {
            get { return tiles[index]; }
        }

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }

        public string BoardId
        {
            get { return boardId; }
        }

        public void AddTile(Tile tile)
        {
            this.tiles.Add(tile);
            // A second tile at the same coordinates replaces the first in the map, but both stay
            // in the list, so Count and the indexer still include the replaced one.
            this.tilesByLocation[tile.Coordinates] = tile;
        }

        public Tile GetTile(IntVector2 coordinates)
        {
            Tile result;
            if (!this.tilesByLocation.TryGetValue(coordinates, out result))
            {
                // Coordinates with no tile give null rather than throwing.
                return null;
            }
            return result;
        }
    }
}

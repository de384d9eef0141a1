/*
 * Editor-configured board layout: a grid of cells, each with a cell type and an initial
 * controlling player, stored as one flat array read by index or by coordinates.
 */
using Pelsara.Mirage.Configs.Players;
using UnityEngine;
namespace Pelsara.Mirage.Configs.Board
{
    [System.Serializable]
    public class FieldCellData
    {
        [SerializeField]
        private CellType cellType;
        public CellType CellType { get { return cellType; } }

        [SerializeField]
        private PlayerType initialController = PlayerType.None;
        public PlayerType InitialController { get { return initialController; } }

    }

    [CreateAssetMenu(fileName = "new FieldData", menuName = "Mirage/FieldData", order = 1)]
    public class FieldData : ScriptableObject
    {
        [SerializeField]
        private int fieldWidth = 6;
        public int FieldWidth { get { return fieldWidth; } }

        [SerializeField]
        private int fieldDepth = 6;
        public int FieldDepth { get { return fieldDepth; } }

        [SerializeField]
        private FieldCellData[] cellData = new FieldCellData[6 * 6];

        public FieldCellData GetCell(IntVector2 coordinates)
        {
            // Row-major lookup: with width 6, (x 2, y 3) maps to 3*6+2 = 20; only the resulting
            // flat index is range-checked.
            return GetCell((coordinates.y * fieldWidth) + coordinates.x);
        }

        public FieldCellData GetCell(int index)
        {
            // Indexes outside the array return null instead of throwing.
            if (index < 0 || index >= cellData.Length) return null;
            return cellData[index];
        }
    }
}

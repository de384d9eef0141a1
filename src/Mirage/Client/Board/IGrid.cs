using UnityEngine;

/// <summary>
/// The board's grid: converts between cell coordinates and world or UI positions, under a
/// translation and rotation that turn the board for either player's view.
/// </summary>
public interface IGrid
{
    Vector3 Translation { get; set; }
    Vector3 Rotation { get; set; }
    float UnitWidth { get; }
    float UnitHeight { get; }
    Vector3 CoordinatesToWorldPosition(IntVector2 coordinates);
    Vector3 CoordinatesToUIPosition(IntVector2 coordinates);
    IntVector2 WorldPositionToCoordinates(Vector3 worldPosition);
}

/// <summary>
/// A cell of a grid.
/// </summary>
public interface IGridCell
{
    IntVector2 Coordinates { get; }
}

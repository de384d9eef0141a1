/*
 * Maps integer grid coordinates to world and UI positions using a configurable translation, Euler
 * rotation and scale. Coordinates are multiplied by unitSize on x and z and then passed through a
 * TRS matrix. The inverse matrix, followed by rounding, maps a world point back to the nearest
 * cell. UI positions go through the window service's canvas and the active camera.
 * GridTransformController sets Translation and Rotation when gameplay starts.
 */
using System;
using Pelsara.Framework.Core;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Camera;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class SquareGrid : IGrid
{
    [SerializeField] private Vector3 translation;
    [SerializeField] private Vector3 rotation;
    /// <summary>
    /// No axis of scale may be zero, or the TRS matrix cannot be inverted in
    /// WorldPositionToCoordinates.
    /// </summary>
    [SerializeField] private Vector3 scale;

    private ServiceLocator.ServiceReference<IWindowService> windowService;
    private ServiceLocator.ServiceReference<CameraController> cameraController;

    /// <summary>
    /// A single size serves as both UnitWidth and UnitHeight, so cells are square.
    /// </summary>
    [SerializeField] float unitSize = 1f;
    
    public Vector3 Translation { get { return translation; } set { translation = value; } }
    public Vector3 Rotation { get { return rotation; } set { rotation = value; } }
    public Vector3 Scale { get { return scale; } set { scale = value; } }

    public float UnitWidth { get { return unitSize; } }
    public float UnitHeight { get { return unitSize; } }

    public Vector3 SnapWorldPositionToGrid(Vector3 worldPosition)
    {
        return CoordinatesToWorldPosition(WorldPositionToCoordinates(worldPosition));
    }

    public Vector3 CoordinatesToWorldPosition(IntVector2 coordinates)
    {
        Vector3 localPosition = new Vector3();
        localPosition.x = coordinates.x * UnitWidth;
        localPosition.z = coordinates.y * UnitHeight;

        // Example: with translation (7,0,7), rotation (0,180,0), unit scale and unit size 1, cell
        // (2,3) becomes local (2,0,3) and maps to world (5,0,4).
        return Matrix4x4.TRS(translation, Quaternion.Euler(rotation), scale).MultiplyPoint3x4(localPosition);
    }

    public Vector3 CoordinatesToUIPosition(IntVector2 coordinates)
    {
        var worldPosition = CoordinatesToWorldPosition(coordinates);

        return WorldPositionToUIPosition(worldPosition);
    }

    public Vector3 WorldPositionToUIPosition(Vector3 worldPosition)
    {
        return CanvasExtension.ConvertToUIPosition(windowService.Reference.RectTransform, cameraController.Reference.ActiveCamera, worldPosition);
    }

    public IntVector2 WorldPositionToCoordinates(Vector3 worldPosition)
    {
        var toLocal = Matrix4x4.TRS(translation, Quaternion.Euler(rotation), scale).inverse;
        // Only the local x and z are used and world height is ignored. Rounding picks the nearest
        // cell, so a local x of 2.4 gives 2 and 2.6 gives 3.
        worldPosition = toLocal.MultiplyPoint3x4(worldPosition);

        return new IntVector2
        {
            x = Mathf.RoundToInt(worldPosition.x / UnitWidth),
            y = Mathf.RoundToInt(worldPosition.z / UnitHeight)
        };
    }

    public IntVector2 GetCoordinatesOfNeighbour(IGridCell origin, Direction direction)
    {
        var originCoordinates = origin.Coordinates;

        // Positive y counts as Top. A direction outside these eight returns the origin cell
        // unchanged.
        switch(direction)
        {
            case Direction.Top: return originCoordinates + new IntVector2(0, 1);
            case Direction.TopRight: return originCoordinates + new IntVector2(1, 1);
            case Direction.Right: return originCoordinates + new IntVector2(1, 0);
            case Direction.BottomRight: return originCoordinates + new IntVector2(1, -1);
            case Direction.Bottom: return originCoordinates + new IntVector2(0, -1);
            case Direction.BottomLeft: return originCoordinates + new IntVector2(-1, -1);
            case Direction.Left: return originCoordinates + new IntVector2(-1, 0);
            case Direction.TopLeft: return originCoordinates + new IntVector2(-1, 1);
        }

        return originCoordinates;
    }

    public Quaternion GetRotation()
    {
        return Quaternion.Euler(rotation);
    }

    public void SetRotation(Quaternion rotation)
    {
        // The rotation is stored as eulerAngles, so it comes back in the 0 to 360 range; a yaw of
        // -90 reads as 270.
        this.rotation = rotation.eulerAngles;
    }
}

/*
 * Aligns the shared grid with the local player's viewpoint once gameplay begins. On entering the
 * gameplay state it checks whether the local player is the bottom player; if not, it turns the
 * grid 180 degrees about Y and moves it to the board's far corner, so the board appears mirrored.
 */
using Pelsara.Framework.Core;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.StateMachine.Game;
using UnityEngine;

public class GridTransformController : MonoBehaviour
{
    private ServiceLocator.ServiceReference<GameStateMachine> gameStateMachine;
    private ServiceLocator.ServiceReference<IGameService> gameService;
    private ServiceLocator.ServiceReference<IGrid> grid;

    private void Start()
    {
        gameStateMachine.Reference.GetState<GameplayState>().OnEnterEvent += OnGameplayStart;
    }

    private void OnGameplayStart()
    {
        // Both sides are cast to object, so this compares references and skips any overloaded
        // equality operator.
        bool isViewingOppositePerspective = (object)gameService.Reference.LocalPlayer != (object)gameService.Reference.BottomPlayer;

        var boardWidth = gameService.Reference.GameBoard.Width - 1;
        var boardHeight = gameService.Reference.GameBoard.Height - 1;

        // Example: on an 8x8 board with unit size 1 the translation is (7,0,7), and with the 180
        // degree turn cell (0,0) lands at (7,0,7) and cell (7,7) at the origin.
        var translation = isViewingOppositePerspective ? new Vector3(boardWidth * grid.Reference.UnitWidth, 0, boardHeight * grid.Reference.UnitHeight) : Vector3.zero;
        translation += new Vector3(1, 0, 0);

        var rotation = isViewingOppositePerspective ? new Vector3(0, 180, 0) : Vector3.zero;

        grid.Reference.Translation = translation;
        grid.Reference.Rotation = rotation;
    }
}

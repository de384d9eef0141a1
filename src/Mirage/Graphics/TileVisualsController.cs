/*
 * Builds the board's tile visuals when a game starts and releases them when it ends. Start
 * subscribes to the game service's initialized and terminated events, and OnDestroy removes both
 * handlers. On initialize, each board tile is placed at its grid world position under fieldAnchor,
 * displayed and activated. Tiles holding a Base unit are skipped.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Mirage.Graphics;
using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
	public class TileVisualsController : MonoBehaviour
	{
		[SerializeField]
		private Transform fieldAnchor = null;

		private ServiceReference<VisualsManager> visualsManager;
		private ServiceReference<IGameService> gameService;
		private ServiceReference<IGrid> grid;

		private void Start()
		{
			this.gameService.Reference.OnGameInitializedEvent += this.OnGameInitialized;
			this.gameService.Reference.OnGameTerminatedEvent += this.OnGameTerminated;
		}

		private void OnDestroy()
		{
			this.gameService.Reference.OnGameInitializedEvent -= this.OnGameInitialized;
			this.gameService.Reference.OnGameTerminatedEvent -= this.OnGameTerminated;
		}

		private void OnGameInitialized()
		{
			for (int i = 0; i < this.gameService.Reference.GameBoard.Count; i++)
			{
				Tile tile = this.gameService.Reference.GameBoard[i];
				this.ShowTile(tile);
			}
		}

		private void OnGameTerminated()
		{
			// Releases all tile visuals in one call through the visuals manager.
			this.visualsManager.Reference.ReleaseAllTileVisuals();
		}

		private void ShowTile(Tile tile)
		{
			// The null check lets empty tiles through, so they still get visuals.
			if (tile.Unit != null && tile.Unit.UnitTypes.Contains(UnitType.Base))
			{
				return;
			}

			Vector3 worldPosition = this.grid.Reference.CoordinatesToWorldPosition(tile.Coordinates);
			TileVisuals tileVisuals = this.visualsManager.Reference.GetTileVisuals(tile);
			// The world position is set after parenting, so it is kept exactly as computed from
			// the grid.
			tileVisuals.transform.SetParent(this.fieldAnchor);
			tileVisuals.transform.position = worldPosition;
			tileVisuals.Display();
			tileVisuals.gameObject.SetActive(true);
		}
	}
}

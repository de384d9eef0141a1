/*
 * Shows one player's territory as a bar whose height is the furthest row that player's pieces have
 * reached, counted from that player's own side of the board. It hooks into game start and end,
 * registers listeners on the game's result queue, and raises the bar when one of the player's
 * pieces enters a tile. After losses, turn changes and resumes it recounts the value from the
 * whole board. Bar changes are tweened, and the bar is faded up while its player is active or it
 * is animating and dimmed otherwise.
 */
using UnityEngine;
using DG.Tweening;

using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;

using Pelsara.Mirage.Configs.Players;

using Pelsara.Mirage.Timers;

using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Client.Results;

namespace Pelsara.Mirage.UI.Scene {
    public class TerritoryVisuals : MonoBehaviour {
        /// <summary>
        /// Chooses which player this bar follows when the game initializes.
        /// </summary>
        [SerializeField]
        private PlayerType playerType;
        private Player player;
        [SerializeField]
        private BarSizeController barSizeController;
        [SerializeField]
        private Transform barTop;
        [SerializeField]
        private Transform barFill;
        [SerializeField]
        private SpriteColorGroup colorGroup;

        private float zOffset;
        private bool active;

        private ServiceReference<IGameService> gameService;
        private ServiceReference<TimerService> timerService;

        /// <summary>
        /// Best territory value so far, in bar units from 0 to board height minus 4.
        /// </summary>
        private int territoryValue;
        private float barValue;

        /// <summary>
        /// Recount scheduled after a loss; IncreaseTerritory and ResetTerritory stop it if they run
        /// first.
        /// </summary>
        private Routine delayedTerritoryUpdate;

        private void Start() {
            // Keeps the distance from z = 7 so the remote bar can be placed that far below the
            // board height.
            zOffset = 7 - transform.position.z;
            gameService.Reference.OnGameInitializedEvent += OnGameInitialized;            
            gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
        }

        protected void OnGameInitialized() {
            // Dim colour to hide bar
            Deactivate();

            territoryValue = 0;
            SetBarValue(0f); // disable bar initially

            player = gameService.Reference.GetPlayer(playerType);

            // If remote player, move bar down
            if (playerType == PlayerType.RemotePlayer) {
                Vector3 pos = transform.position;
                // For example, with board height 12 and a start z of 1, zOffset is 6 and the bar
                // moves to z = 6.
                pos.z = (gameService.Reference.GameBoard.Height - zOffset);
                transform.position = pos;
            }

            // Remove walls from max bar range
            barSizeController.SetSize(gameService.Reference.GameBoard.Height - 4);

            GameResultQueue resultQueue = gameService.Reference.GameResultQueue;

            // Listen to the game events relevant at this time
            resultQueue.AddResultListener<GameResumed>(OnGameResumed);
            resultQueue.AddResultListener<TileObjectAdvanced>(OnTileObjectEnterTile, IsPlayersTileObject);
            resultQueue.AddResultListener<TileObjectPushed>(OnTileObjectEnterTile, IsPlayersTileObject);
            resultQueue.AddResultListener<BuildingSpawned>(OnTileObjectEnterTile, IsPlayersTileObject);
            resultQueue.AddResultListener<HeroSpawned>(OnTileObjectEnterTile, IsPlayersTileObject);
            resultQueue.AddResultListener<UnitSpawned>(OnTileObjectEnterTile, IsPlayersTileObject);

            // The same conversion result is routed by controller: it goes to the loss path when
            // the object's controller is this player and to the growth path when it is not.
            resultQueue.AddResultListener<TileObjectConverted>(OnTileObjectDestroyed, IsPlayersTileObject);
            resultQueue.AddResultListener<TileObjectConverted>(OnTileObjectEnterTile, IsNotPlayersTileObject);

            resultQueue.AddResultListener<TileObjectDestroyed>(OnTileObjectDestroyed, IsPlayersTileObject);
            // Toad respawn effect isn't TileObjectDestroyed!
            resultQueue.AddResultListener<GenericAbilityEffectResult>(OnToadAbility, ToadAbilityValidator);
            resultQueue.AddResultListener<TurnStarted>(OnTurnStarted);

            gameService.Reference.OnLocalPlayerEndTurnEvent += OnLocalPlayerEndTurn;
        }

        protected void OnGameTerminated() {
            // Only this event is unsubscribed here, and clearing player stops the controller
            // checks from matching this player.
            gameService.Reference.OnLocalPlayerEndTurnEvent -= OnLocalPlayerEndTurn;
            player = null;
        }

        private void OnGameResumed(GameResumed gameResult) {
            ResetTerritory();
        }

        /// <summary>
        /// Accepts only the named toad effect with at least two affected tiles whose first tile's
        /// object belongs to this player; OnToadAbility relies on the second tile being there.
        /// </summary>
        private bool ToadAbilityValidator(GenericAbilityEffectResult gameResult) {
            // check if activated ability is potential explosion
            if (gameResult.AbilityEffectType != AbilityEffectResultTask.ToadHeroAbiltiyEffectListener59.name)
                return false;
            // check if there are even two tiles involved
            if (gameResult.AffectedTiles.Length < 2)
                return false;
            // check if the hero owner was this player
            if (gameResult.AffectedTiles[0].TileObject.Controller != player)
                return false;
            return true;
        }

        private void OnToadAbility(GenericAbilityEffectResult gameResult) {
            IncreaseTerritory(gameResult.AffectedTiles[1].Coordinates.y);
        }
        
        private bool IsPlayersTileObject(ITileObjectResult gameResult) {
            return gameResult.TileObject.Controller == player;
        }

        private bool IsNotPlayersTileObject(ITileObjectResult gameResult) {
            return gameResult.TileObject.Controller != player;
        }

        private void OnTileObjectEnterTile(ITileResult gameResult) {
            IncreaseTerritory(gameResult.Tile.Coordinates.y);
        }

        /// <summary>
        /// Losses only count while this player is not the active one, and the recount waits 1
        /// second.
        /// </summary>
        private void OnTileObjectDestroyed(ITileObjectResult gameResult) {
            // Not affected at all
            if (gameService.Reference.ActivePlayer == player)
                return;
            
            delayedTerritoryUpdate = Routine.WaitForSeconds(1.0f, ResetTerritory);
        }

        /// <summary>
        /// The active player's bar lights up and the other is dimmed; a local player's bar is also
        /// recounted when the opponent's turn begins.
        /// </summary>
        private void OnTurnStarted(TurnStarted gameResult) {
            if (gameResult.Player == player) {
                Activate();
            } else {
                Deactivate();
                if (player.GetPlayerType() == PlayerType.LocalPlayer) {
                    ResetTerritory();
                }
            }
        }

        private void OnLocalPlayerEndTurn() {
            ResetTerritory();
        }

        private void Activate() {
            // Alpha goes to full in 0.1 s, while Deactivate fades it to 0.2 over 0.4 s after a 0.1
            // s delay.
            active = true;
            DOTween.To(colorGroup.SetAlpha, colorGroup.MultipliedColor.a, 1.0f, 0.1f);
     }

    private void Deactivate() {
            active = false;
            DOTween.To(colorGroup.SetAlpha, colorGroup.MultipliedColor.a, 0.2f, 0.4f).SetDelay(0.1f);
        }

        private void SetBarValue(float value) {
            // The value sets both the top marker's local y and the fill's y scale, so the two stay
            // in step.
            barValue = value;

            Vector3 topPos = barTop.localPosition;
            topPos.y = value;
            barTop.localPosition = topPos;

            Vector3 fillScale = barFill.localScale;
            fillScale.y = value;
            barFill.localScale = fillScale;
        }

        /// <summary>
        /// Lights the bar for the 1 second tween and then dims it again unless this player is the
        /// active one.
        /// </summary>
        private void AnimateBarTo(float to, Ease ease) {
            if (!active)
                Activate();

            DOTween.To(SetBarValue, barValue, to, 1f).SetEase(ease).OnComplete( () => {
                if (gameService.Reference.ActivePlayer != player)
                    Deactivate();
            });
        }

        private void IncreaseTerritory(int yCoordinate) {
            // Cancel any pending reset until the new animation is done
            if (delayedTerritoryUpdate != null)
                delayedTerritoryUpdate.Stop();

            int value = GetTerritoryValue(yCoordinate);
            // Only ever raises the value: entering row 5 while the bar is at 6 changes nothing.
            if (value <= territoryValue)
                return;

            territoryValue = value;
            AnimateBarTo(territoryValue, Ease.OutBack);
        }

        /// <summary>
        /// Recounts from scratch as the best value over tiles holding this player's objects, so
        /// with none left it drops to 0; it animates only when the value changed.
        /// </summary>
        private void ResetTerritory() {
            if (delayedTerritoryUpdate != null)
                delayedTerritoryUpdate.Stop();

            int originalValue = territoryValue;
            // When this method is called, after objects are destroyed would the player lose some territory
            territoryValue = 0;

            GameBoard gameBoard = gameService.Reference.GameBoard;
            for (int i=0; i<gameBoard.Count; i++) {
                Tile tile = gameBoard[i];
                if (tile.TileObject == null || tile.TileObject.Controller != player)
                    continue;
                
                territoryValue = Mathf.Max(GetTerritoryValue(tile.Coordinates.y), territoryValue);
            }

            if (originalValue != territoryValue)
                AnimateBarTo(territoryValue, Ease.OutBounce);
        }

        /// <summary>
        /// Counts rows from this player's side: on a 12-row board, row 9 gives 9 - 1 = 8 for the
        /// bottom player, and 12 - 9 - 1 = 2, then 1, for the other. The clamp to 0..8 matches the
        /// bar size set above.
        /// </summary>
        private int GetTerritoryValue(int yCoordinate) {
            int result = yCoordinate;
            if (player != gameService.Reference.BottomPlayer) {
                result = gameService.Reference.GameBoard.Height - yCoordinate - 1;
            }
            return Mathf.Clamp(result - 1, 0, gameService.Reference.GameBoard.Height - 4);
        }
    }
}

/*
 * Plays the board animation at the end of a game. OnGameSceneStart subscribes to game
 * initialization; on initialization the controller registers a GameEnded listener and caches the z
 * of the local player's base and of the enemy base. On game end it visits every occupied tile. The
 * winner's units and heroes charge the loser's base unless a friendly building lies ahead of them;
 * the loser's units, heroes and buildings are destroyed. Every action is delayed by its distance
 * along z and from x = 2.5, so the effect ripples across the board.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.SceneManagement;
using UnityEngine;
using DG.Tweening;

namespace Scripts.Implementation.Graphics
{
    public class EndGameAnimationController : MonoBehaviour, IOnGameSceneStart
    {
        private float bottomBaseZLocation;
        /// <summary>
        /// Holds 5 until OnGameInitialized overwrites it with the real base z; bottomBaseZLocation
        /// starts at 0.
        /// </summary>
        private float topBaseZLocation = 5f;
        private ServiceReference<IGameService> gameService;
        private ServiceReference<VisualsManager> visualsManager;
        private ServiceReference<IAbilityEffectsService> effectsService;
        public EndGameAnimationController() : base()
        {
        }
        public void OnGameSceneStart()
        {
            // Removing before adding keeps a single handler even if OnGameSceneStart runs more
            // than once.
            this.gameService.Reference.OnGameInitializedEvent -= new System.Action(this.OnGameInitialized);
            this.gameService.Reference.OnGameInitializedEvent += new System.Action(this.OnGameInitialized);
        }

        private void OnGameInitialized()
        {
            GameResultQueue gameResultQueue = this.gameService.Reference.GameResultQueue;
            gameResultQueue.AddResultListener<GameEnded>(new InstantResultHandler<GameEnded>(this.OnGameEnded));
            // Both lookups use the local player's view, so "bottom" is the local base and "top" is
            // the enemy base.
            this.bottomBaseZLocation = this.effectsService.Reference.GetPlayerBasePosition(PlayerType.LocalPlayer).z;
            this.topBaseZLocation = this.effectsService.Reference.GetEnemyBasePosition(PlayerType.LocalPlayer).z;
        }

        private void OnGameEnded(GameEnded gameResult)
        {
            // num is +1 when the winner's enemy base lies at the cached top z, and -1 otherwise.
            // It is both the z direction in which winners move and the selector for which base z
            // the delays are measured from. For example, if the local player wins and the enemy
            // base z equals the top value, num is 1.
            Vector3 enemyBasePosition = this.effectsService.Reference.GetEnemyBasePosition(gameResult.WinningPlayer.GetPlayerType());            int num = (enemyBasePosition.z != this.topBaseZLocation) ? -1 : 1;
            GameBoard gameBoard = this.gameService.Reference.GameBoard;
            for (int i = 0; i < gameBoard.Count; i++)
            {
                Tile tile = this.gameService.Reference.GameBoard[i];

                if (tile.TileObject == null)
                    continue;

                bool winTile = gameResult.WinningPlayer.GetPlayerType() == tile.TileObject.Controller.GetPlayerType();

                // When a tile has more than one of these, a unit takes precedence over a hero, and
                // a hero over a building.
                if (tile.Unit != null)
                {
                    UnitVisuals unitVisuals = this.visualsManager.Reference.GetUnitVisuals(tile.Unit);
                    if (winTile)
                    {
                        // A winning piece with a friendly building ahead of it stays where it is.
                        if (!FriendlyBuildingInFront(tile, gameBoard))
                            this.UnitVisualsWin(unitVisuals, num);
                    }
                    else
                        this.UnitVisualsLose(unitVisuals, num);
                }
                else if (tile.Hero != null)
                {
                    HeroVisuals heroVisuals = this.visualsManager.Reference.GetHeroVisuals(tile.Hero);
                    if (winTile)
                    {
                        if (!FriendlyBuildingInFront(tile, gameBoard))
                            this.HeroVisualsWin(heroVisuals, num);
                    }
                    else
                        this.HeroVisualsLose(heroVisuals, num);
                }
                else if (tile.Building != null)
                {
                    BuildingVisuals buildingVisuals = this.visualsManager.Reference.GetBuildingVisuals(tile.Building);
                    // The winner's buildings are left untouched.
                    if (!winTile)
                        this.BuildingVisualsLose(buildingVisuals, num);
                }
            }

        }

        /// <summary>
        /// Walks from the tile along its owner's Direction until GetTile returns null at the board
        /// edge. The result is true if any tile on the way holds a building owned by the same
        /// player type.
        /// </summary>
        private static bool FriendlyBuildingInFront(Tile tile, GameBoard board)
        {
            bool result = false;
            Tile tile2 = tile;
            while (tile2 != null)
            {
                tile2 = board.GetTile(tile2.Coordinates + tile.TileObject.Controller.Direction);
                if (tile2 != null && tile2.Building != null && tile2.TileObject.Controller.GetPlayerType() == tile.TileObject.Controller.GetPlayerType())
                    result = true;
            }
            return result;
        }

        private void UnitVisualsWin(UnitVisuals unitVisuals, int direction)
        {
            Pawn[] array = unitVisuals.Squad.TakePawns(9, new Vector3(0f, 0f, (float)direction));
            unitVisuals.StrengthIndicator.Instance.SetStrengthValue(0);
            unitVisuals.TriggerAbilityTrigger(null);
            // All pawns share one attack location taken from the unit's position, but each starts
            // its own delayed routine.
            for (int i = 0; i < array.Length; i++)
            {
                Vector3 attackLocation = this.GetAttackLocation(unitVisuals.WorldPosition, direction);
                Routine.Start(this.PawnAttackEnumerator(array[i], attackLocation));
            }
        }

        /// <summary>
        /// Keeps x and y and sets z one unit short of the target base. For example, direction 1
        /// with top 5 gives z 4; direction -1 with bottom 0 gives z 1.
        /// </summary>
        private Vector3 GetAttackLocation(Vector3 worldPosition, int direction)
        {
            worldPosition.z = ((direction <= 0) ? this.bottomBaseZLocation : this.topBaseZLocation);
            worldPosition.z -= (float)direction;
            return worldPosition;
        }

        private System.Collections.IEnumerator PawnAttackEnumerator(Pawn pawn, Vector3 attackLocation)
        {
            float waitTime = this.GetAttackWaitTime(pawn.transform.position, attackLocation);
            yield return new WaitForSeconds(waitTime);
            yield return pawn.MoveAttack(attackLocation, 0f, Ease.InQuad);
            pawn.KillPawn();
            yield break;
        }
        /// <summary>
        /// Waits 0.1 s per unit of z distance plus 0.4 s per unit away from x = 2.5. For example,
        /// start (1, 0, 2) with attack z 4 gives 2*0.1 + 1.5*0.4 = 0.8 s.
        /// </summary>
        private float GetAttackWaitTime(Vector3 startPosition, Vector3 attackLocation)
        {
            float num = Mathf.Abs(startPosition.z - attackLocation.z);
            float num2 = Mathf.Abs(startPosition.x - 2.5f);
            return num * 0.1f + num2 * 0.4f;
        }

        /// <summary>
        /// The same formula, but z distance is measured to the target base and reduced by 0.5. For
        /// example, position (2.5, 0, 3) with direction 1 and top 5 gives (2 - 0.5)*0.1 = 0.15 s.
        /// </summary>
        private float GetKillWaitTime(Vector3 position, int direction)
        {
            float num = (direction <= 0) ? this.bottomBaseZLocation : this.topBaseZLocation;
            float num2 = Mathf.Abs(position.z - num);
            float num3 = Mathf.Abs(position.x - 2.5f);
            return (num2 - 0.5f) * 0.1f + num3 * 0.4f;
        }

        private void UnitVisualsLose(UnitVisuals unitVisuals, int direction)
        {
            Pawn[] pawns = unitVisuals.Squad.TakePawns(9, default(Vector3));
            for (int i = 0; i < pawns.Length; i++)
            {
                // The loop variable is copied because all delegates would otherwise share i and
                // see its final value.
                int index = i;
                Routine.WaitForSeconds(this.GetKillWaitTime(pawns[i].transform.position, direction), delegate
                {
                    pawns[index].KillPawn();
                });
            }
            unitVisuals.StrengthIndicator.Instance.SetStrengthValue(0);
            unitVisuals.TriggerAbilityTrigger(null);
        }

        private void HeroVisualsWin(HeroVisuals heroVisuals, int direction)
        {
            Vector3 attackLocation = this.GetAttackLocation(heroVisuals.WorldPosition, direction);
            // After the delay the hero's pawn moves to the attack location and is killed once that
            // move ends.
            Routine.WaitForSeconds(this.GetAttackWaitTime(heroVisuals.WorldPosition, attackLocation), delegate
            {
                heroVisuals.SpawnedPawn.MovePawn(attackLocation, Ease.InQuad).OnEndedEvent += delegate
                {
                    heroVisuals.SpawnedPawn.KillPawn();
                };
            });
            heroVisuals.StrengthIndicator.Instance.SetStrengthValue(0);
            heroVisuals.TriggerAbilityTrigger(null);
        }

        private void HeroVisualsLose(HeroVisuals heroVisuals, int direction)
        {
            // Losing heroes are destroyed after a distance-based delay, like losing pawns and
            // buildings.
            Routine.WaitForSeconds(this.GetKillWaitTime(heroVisuals.WorldPosition, direction), delegate
            {
                heroVisuals.DestroyHero(null, false);
            });
        }

        private void BuildingVisualsLose(BuildingVisuals buildingVisuals, int direction)
        {
            Routine.WaitForSeconds(this.GetKillWaitTime(buildingVisuals.BuildingObject.transform.position, direction), delegate
            {
                buildingVisuals.DestroyBuilding(null);
            });
        }
    }
}

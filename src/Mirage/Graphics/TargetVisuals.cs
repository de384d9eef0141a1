/*
 * Moves a target marker over the board tile that a dragged card points at. Show snaps the marker
 * there on the first call and tweens it afterwards, sets the animator's shown and valid bools, and
 * replaces any earlier feedforward. For a valid spot it then either spawns a pooled spell icon or
 * builds a FeedforwardVisualizer from a simulated path of movement and attack steps. After the
 * game initializes, result-queue listeners dim the visualizer to quarter opacity while results
 * play and hide everything once the queue finishes.
 */
using DG.Tweening;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Pooling;
using Pelsara.Mirage.UI.Scene.Feedforward;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
    public class TargetVisuals : MonoBehaviour
    {
        /// <summary>
        /// Applied to the current visualizer when the result queue starts; 0.25 means quarter
        /// opacity.
        /// </summary>
        private const float FEEDFORWARD_OPACITY_WHILE_PLAYING = .25f;
        #region Hook

        [SerializeField]
        private Transform movementVisualsFill;
        [SerializeField]
        private Transform movementVisualsTip;
        [SerializeField]
        private GameObject battleObject;
        [SerializeField]
        private Animator animator;
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Bool)]
        private string shownBool;
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Bool)]
        private string isValidOption;
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string selectTrigger;
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string spawnTrigger;

        #endregion

        #region Injection

        private ServiceReference<IGameService> gameService;
        private ServiceReference<IGrid> grid;

        #endregion

        #region State

        private FeedforwardVisualizer feedforwardVisualizer;
        PoolMember spellFeedforwardVisuals;
        /// <summary>
        /// Starts true so that the first Show snaps the marker to its tile instead of tweening from
        /// wherever the object stood.
        /// </summary>
        private bool hidden = true;
        /// <summary>
        /// True while a pooled spell icon is spawned; it guards Despawn so an icon is not returned
        /// twice.
        /// </summary>
        private bool showSpellFeedforward;

        #endregion

        #region MonoBehaviour
        void Start()
        {
            gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent += OnGameTerminatedEvent;
        }

        void OnGameInitialized()
        {
            // These listeners are added only once the game reports initialization, through
            // OnGameInitialized.
            gameService.Reference.GameResultQueue.AddResultListener<ResultQueueStarted>(OnResultQueueStarted);
            gameService.Reference.GameResultQueue.AddResultListener<ResultQueueFinished>(OnResultQueueFinished);
        }
        #endregion

        #region Events
        private void OnGameTerminatedEvent()
        {
            DestroyCurrentVisualizer();
        }

        private void OnResultQueueStarted(ResultQueueStarted result)
        {
            if (this.feedforwardVisualizer != null)
            {
                this.feedforwardVisualizer.SetOpacity(FEEDFORWARD_OPACITY_WHILE_PLAYING);
            }
        }

        private void OnResultQueueFinished(ResultQueueFinished result)
        {
            this.animator.SetTrigger(spawnTrigger);
            Hide();
            // Also despawns the spell icon if one is shown.
            this.DisableSpellFeedforwardVisuals(true);
        }
        #endregion

        #region Animation Parameters

        public void Show(Card draggedCard, IntVector2 coordinates)
        {
            TileObject tileObject = GetTileObjectAt(coordinates);
            // A base is never a target: the marker hides and Show returns before any validity
            // check.
            if (tileObject is Base)
            {
                Hide();
                return;
            }

            // The spot is valid when the card needs no target, or when it can be played on that
            // tile.
            bool isValidOption = !draggedCard.NeedsTarget() || draggedCard.CanBePlayedAt(gameService.Reference.GameBoard.GetTile(coordinates));

            Vector3 position = grid.Reference.CoordinatesToWorldPosition(coordinates);
            // The first Show after a Hide jumps straight to the tile; later calls slide there over
            // 0.07 s.
            if (hidden)
            {
                hidden = false;
                transform.position = position;

            }
            else
            {
                transform.DOMove(position, 0.07f);
            }
            animator.SetBool(this.isValidOption, isValidOption);
            // The shown bool is set for every spot; the valid bool drives the distinct valid and
            // invalid animations.
            animator.SetBool(shownBool, true);

            // Done on every Show, so at most one visualizer exists at a time.
            DestroyCurrentVisualizer();

            if (isValidOption)
            {
                // Spells get only a pooled icon; every other card gets a path preview built from
                // GetPotentialSteps.
                if (draggedCard.CardType == CardType.Spell)
                {
                    ShowSpellFeedforwardVisuals(position);
                }
                else
                {
                    PotentialSteps potentialSteps = GetPotentialSteps(draggedCard, coordinates);
                    feedforwardVisualizer = new FeedforwardVisualizer(potentialSteps);
                }
            }
            else
            {
                DisableSpellFeedforwardVisuals();
            }
        }

        /// <summary>
        /// Returns null both for coordinates off the board, where GetTile gives null, and for empty
        /// tiles.
        /// </summary>
        TileObject GetTileObjectAt(IntVector2 coordinates)
        {
            Tile tile = gameService.Reference.GameBoard.GetTile(coordinates);
            if (tile == null)
            {
                return null;
            }

            if (tile.TileObject == null)
            {
                return null;
            }

            return tile.TileObject;
        }

        bool IsEnemy(TileObject tileObject)
        {
            // This is a plain comparison against the local player, so any object controlled by
            // someone else counts as an enemy.
            return tileObject.Controller != gameService.Reference.LocalPlayer;
        }

        /// <summary>
        /// Returns the neighbouring column toward the board's middle, or away from it when inverse
        /// is set. For Width 6, half is 3: x=4 gives 3 and x=1 gives 2; with inverse, x=4 gives 5.
        /// </summary>
        IntVector2 GetPositionTowardsCenterOfGrid(IntVector2 coordinates, bool inverse = false)
        {
            if ((coordinates.x >= gameService.Reference.GameBoard.Width / 2) ^ inverse)
            {
                return new IntVector2(coordinates.x - 1, coordinates.y);
            }
            else
            {
                return new IntVector2(coordinates.x + 1, coordinates.y);
            }
        }

        /// <summary>
        /// Simulates the dragged card's path from the drop tile along the local player's Direction.
        /// Movement comes from IVisualizableAsUnitCard, else 0. Each movement or enemy step
        /// decrements i, and the loop runs while i &gt;= 0, so a card with movement 2 yields at
        /// most 3 steps, the drop tile included. The path ends early at the enemy base, at the
        /// board edge, or in front of a friendly object.
        /// </summary>
        PotentialSteps GetPotentialSteps(Card draggedCard, IntVector2 coordinates)
        {
            PotentialSteps potentialSteps = new PotentialSteps(draggedCard	);

            var step = potentialSteps.AddSequence();
            int movement = 0;
            IVisualizableAsUnitCard unitCard = draggedCard as IVisualizableAsUnitCard;
            if (unitCard != null)
            {
                movement = unitCard.Movement;
            }

            IntVector2 direction = gameService.Reference.LocalPlayer.Direction;

            // There is no increment clause; i is decremented in the body once per added step.
            for (int i = movement; i >= 0; )
            {
                // Reaching an enemy base position ends the path with an attack step that has no
                // target object.
                if (AttackStep.IsEnemyBasePosition(coordinates))
                {
                    step.Add(new AttackStep(coordinates, null));
                    break;
                }

                Tile tile = gameService.Reference.GameBoard.GetTile(coordinates);

                if (tile == null)
                {
                    break;
                }

                TileObject tileObject = GetTileObjectAt(coordinates);
                if (tileObject != null)
                {
                    // A friendly object blocks the path: no step is added for its tile.
                    if (!IsEnemy(tileObject))
                    {
                        break;
                    }
                    else
                    {
                        // Attacking an enemy uses up one point of movement, just as a move does.
                        step.Add(new AttackStep(coordinates,tileObject));
                        if (i >= 0)
                        {
                            i--;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                else
                {
                    {
                        step.Add(new MovementStep(coordinates));
                        if (i >= 0)
                        {
                            i--;
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                #region Attack Code Path
                // The next tile is chosen in this order: an enemy straight ahead; else an enemy
                // one column toward the centre; else an enemy one column away from it; else
                // straight ahead. The ContainsPosition checks keep the path from turning back onto
                // a tile it already holds. For example, at (4,2) with direction (0,1) and Width 6,
                // with (4,3) empty and an enemy at (3,2), the path turns to (3,2).
                tileObject = GetTileObjectAt(coordinates + direction);
                bool foundEnemyInFront = tileObject != null && IsEnemy(tileObject);
                if (foundEnemyInFront)
                    coordinates += direction;
                else
                {
                    IntVector2 coordinatesTowardsCenter = GetPositionTowardsCenterOfGrid(coordinates);
                    tileObject = GetTileObjectAt(coordinatesTowardsCenter);
                    if (tileObject != null && IsEnemy(tileObject) && !step.ContainsPosition(coordinatesTowardsCenter))
                    {
                        coordinates = coordinatesTowardsCenter;
                    }
                    else
                    {
                        coordinatesTowardsCenter = GetPositionTowardsCenterOfGrid(coordinates, true);
                        tileObject = GetTileObjectAt(coordinatesTowardsCenter);
                        if (tileObject != null && IsEnemy(tileObject) && !step.ContainsPosition(coordinatesTowardsCenter))
                        {
                            coordinates = coordinatesTowardsCenter;
                        }
                        else
                        {
                            coordinates += direction;
                        }
                    }
                }
                #endregion

            }

            return potentialSteps;
        }

        /// <summary>
        /// The field is cleared after Destroy, so repeated calls do nothing.
        /// </summary>
        private void DestroyCurrentVisualizer()
        {
            if (this.feedforwardVisualizer != null)
            {
                this.feedforwardVisualizer.Destroy();
            }
            this.feedforwardVisualizer = null;
        }

        void ShowSpellFeedforwardVisuals(Vector3 position)
        {

            // Any icon already shown is despawned first, so only one exists at a time.
            if (showSpellFeedforward)
            {
                DisableSpellFeedforwardVisuals();
            }
            this.showSpellFeedforward = true;
            this.spellFeedforwardVisuals = SimplePool.SpawnType(FeedforwardVisualsPoolType.IconPlaceSpell);
            spellFeedforwardVisuals.transform.position = (position + (Vector3.up * 0.011f));
        }

        /// <summary>
        /// Despawns only when the flag is set and an icon reference exists, then clears the flag.
        /// </summary>
        void DisableSpellFeedforwardVisuals(bool forced = false)
        {
            if(!forced) { 
            if (!showSpellFeedforward || spellFeedforwardVisuals == null)
                return;
            }
            if (this.showSpellFeedforward  && spellFeedforwardVisuals != null)
            {
                this.showSpellFeedforward = false;
                this.spellFeedforwardVisuals.Despawn();
            }
        }

        /// <summary>
        /// Clears the shown bool, makes the next Show snap instead of tween, and destroys the
        /// visualizer; a spell icon is not touched here.
        /// </summary>
        public void Hide()
        {
            this.animator.SetBool(shownBool, false);
            this.hidden = true;
            DestroyCurrentVisualizer();
        }
        #endregion

        #region Animation Events

        public void Select()
        {
            this.animator.SetTrigger(selectTrigger);
        }
        #endregion
    }
}

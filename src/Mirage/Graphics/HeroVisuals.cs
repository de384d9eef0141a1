/*
 * Shows a hero on the board as a pawn prefab and keeps its strength indicator, collider and cached
 * world position in step with game results for that hero. OnCreate gathers the child result tasks
 * once. OnInitialize hands them the hero, creates the pawn from the card template's prefab and
 * registers six result listeners, each filtered by IsResultForMe. OnReset removes the same
 * listeners and destroys the pawn. Moves and destruction hook the caller's completion callback
 * onto the pawn's animation routines, and destruction waits while the result queue still holds
 * ability effects sourced by this hero.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Pooling;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.Graphics {

    public class HeroVisuals : DataVisualizer<Hero>, IPointerDownHandler {

        /// <summary>
        /// Supplies the result queue used for listener registration and ability scanning, and the
        /// local player used to choose the facing on conversion.
        /// </summary>
        protected ServiceReference<IGameService> gameService = new ServiceReference<IGameService>();
        private ServiceReference<ICardCollectionManager> cardCollectionManager = new ServiceReference<ICardCollectionManager>();
        private ServiceReference<VisualsManager> visualsManager = new ServiceReference<VisualsManager>();
        private ServiceReference<IGrid> grid = new ServiceReference<IGrid>();

        /// <summary>
        /// Null until InstantiateVisuals runs and set back to null by ReleaseSpawnedVisuals, which
        /// is why DestroyHero and WaitForDestroyRoutine check it before animating.
        /// </summary>
        private HeroPawn spawnedPawn = null;
        /// <summary>
        /// Collected once in OnCreate, then initialized and reset in step with each hero this
        /// visualizer shows.
        /// </summary>
        private TileObjectResultTask[] resultTasks;

        /// <summary>
        /// Holds the destination rather than the pawn's live position: MoveUnit stores it before
        /// the move animation starts.
        /// </summary>
        private Vector3 worldPosition;
        /// <summary>
        /// Set by OnSpawn and by conversion, but only stored here; conversion does not rotate the
        /// pawn's transform.
        /// </summary>
        private Quaternion rotation;

        public HeroPawn SpawnedPawn { get { return spawnedPawn; } }

        public Vector3 WorldPosition { get { return worldPosition; } }
        public Quaternion Rotation { get { return rotation; } }

        public event Action<HeroVisuals> OnWorldPositionChanged;
        public event Action OnControllerChanged;
        public event Action<Action> OnAbilityTriggerActivated;
        public event Action OnDeath;
        public event Action OnStrenghtChanged;

        [SerializeField]
        private Transform colliderObject = null;

        [SerializeField]
        private StrengthIndicatorSubPrefab strengthIndicator = null;

        /// <summary>
        /// Read from the current controller on every access, so after a conversion it already
        /// reports the new side.
        /// </summary>
        private Configs.Players.PlayerType playerType {
            get {
                return Item.Controller.GetPlayerType();
            }
        }

        public StrengthIndicatorSubPrefab StrengthIndicator { get { return strengthIndicator; } }

        protected override void OnCreate() {

            resultTasks = GetComponentsInChildren<TileObjectResultTask>();
            for (int i = 0; i < resultTasks.Length; i++) {
                resultTasks[i].Create();
            }

            strengthIndicator.Instance.SetMinStrengthValue(1);
        }

        protected override void OnInitialize(Hero target) {

            for (int i = 0; i < resultTasks.Length; i++) {
                resultTasks[i].Initialize(target);
            }

            // Must run before the pawn's SetPlayer call below, because spawnedPawn stays null
            // until this creates it.
            InstantiateVisuals();

            // Subscribe to game results
            GameResultQueue gameResultQueue = gameService.Reference.GameResultQueue;
            // The advanced, pushed and destroyed handlers take an onFinished callback and pass it
            // on to animations. The other handlers finish as soon as they return.
            gameResultQueue.AddResultListener<TileObjectStrengthChanged>(OnStrengthChanged, IsResultForMe);
            gameResultQueue.AddResultListener<TileObjectAdvanced>(OnTileObjectAdvanced, IsResultForMe);
            gameResultQueue.AddResultListener<TileObjectPushed>(OnTileObjectPushed, IsResultForMe);
            gameResultQueue.AddResultListener<TileObjectActivationCompleted>(OnHeroActivationCompleted, IsResultForMe);
            gameResultQueue.AddResultListener<TileObjectDestroyed>(OnHeroDestroyed, IsResultForMe);
            gameResultQueue.AddResultListener<TileObjectConverted>(OnTileObjectConverted, IsResultForMe);

            // Configure visuals
            strengthIndicator.Instance.SetPlayerSide(playerType);
            spawnedPawn.SetPlayer(playerType);
        }

        protected override void OnReset() {

            for (int i = 0; i < resultTasks.Length; i++) {
                resultTasks[i].Reset();
            }

            // Unsubscribe from game results
            GameResultQueue gameResultQueue = gameService.Reference.GameResultQueue;
            // Each handler and filter pair must match one registered in OnInitialize, so a
            // listener added there must also be removed here.
            gameResultQueue.RemoveResultListener<TileObjectStrengthChanged>(OnStrengthChanged, IsResultForMe);
            gameResultQueue.RemoveResultListener<TileObjectAdvanced>(OnTileObjectAdvanced, IsResultForMe);
            gameResultQueue.RemoveResultListener<TileObjectPushed>(OnTileObjectPushed, IsResultForMe);
            gameResultQueue.RemoveResultListener<TileObjectActivationCompleted>(OnHeroActivationCompleted, IsResultForMe);
            gameResultQueue.RemoveResultListener<TileObjectDestroyed>(OnHeroDestroyed, IsResultForMe);
            gameResultQueue.RemoveResultListener<TileObjectConverted>(OnTileObjectConverted, IsResultForMe);

            // Release spawned visuals
            ReleaseSpawnedVisuals(true);
        }

        private void OnStrengthChanged(TileObjectStrengthChanged gameResult) {
            // Updates the indicator first, then lets subscribers read the new value.
            strengthIndicator.Instance.SetStrengthValue(gameResult.Strength);
            OnStrenghtChanged?.Invoke();
        }

        private void OnTileObjectAdvanced(TileObjectAdvanced gameResult, Action onFinished) {
            MoveUnit(gameResult.Tile, onFinished);
        }

        public void OnTileObjectConverted(TileObjectConverted gameResult) {
            // For example, if the new controller is the local player the angle is 0 degrees; for
            // any other player it is 180, facing the other way.
            float rotation = gameResult.NewController != gameService.Reference.LocalPlayer ? 180.0f : 0.0f;
            this.rotation = Quaternion.Euler(0.0f, rotation, 0.0f);

            if (strengthIndicator != null) {
                strengthIndicator.Instance.SetPlayerSide(playerType);
            }

            // Relies on spawnedPawn existing, unlike the indicator, which is checked for null
            // above.
            spawnedPawn.SetPlayer(playerType);
            DispatchOnControllerChanged();
        }

        private void OnTileObjectPushed(TileObjectPushed gameResult, Action onFinished) {
            MoveUnit(gameResult.Tile, onFinished);
        }

        private void OnHeroActivationCompleted(TileObjectActivationCompleted gameResult) {
            SpawnedPawn.LookForward(0.5f);
        }

        //-----

        public void MoveUnitInstant(Tile target) {
            // Moves the pawn with no routine and no callback, so nothing waits on it.
            var targetPosition = grid.Reference.CoordinatesToWorldPosition(target.Coordinates);
            UpdateWorldPosition(targetPosition);
            spawnedPawn.MovePawnInstant(targetPosition);
        }

        public void MoveUnit(Tile target, Action finishResult) {
            var targetPosition = grid.Reference.CoordinatesToWorldPosition(target.Coordinates);
            UpdateWorldPosition(targetPosition);
            // The caller's callback runs on the routine's finished event. The logical position and
            // indicator have already moved before the pawn arrives.
            Routine routine = spawnedPawn.MovePawn(targetPosition, Ease.Linear);
            routine.OnFinishedEvent += finishResult;
        }

        public void OnSpawn(Vector3 position, Quaternion rotation, Action finish) {
            UpdateWorldPosition(position);
            this.rotation = rotation;
            // The pawn is placed directly at the spawn pose before its spawn animation plays, and
            // the indicator shows the hero's current strength.
            spawnedPawn.transform.position = worldPosition;
            spawnedPawn.transform.rotation = rotation;

            strengthIndicator.Instance.SetStrengthValue(Item.Strength);
            Routine spawnRoutine = spawnedPawn.Spawn();
            spawnRoutine.OnEndedEvent += finish;
        }

        //-----

        private void OnHeroDestroyed(TileObjectDestroyed gameResult, Action onFinished) {
            DestroyHero(onFinished);
        }

        public void DestroyHero(Action onFinished = null, bool ignoreAbilities = false) {

            GameResultQueue gameQueue = gameService.Reference.GameResultQueue;
            // Checks whether the queue still holds an ability effect whose source is this hero,
            // because the pawn should stay visible until those effects have played.
            bool hasAbilityThatTriggers = gameQueue.RemainingGameResults
                .OfType<GenericAbilityEffectResult>()
                .Any(r => r.Source == Item);

            // With no pawn to animate, the visual is released at once and the callback is
            // dispatched.
            if (spawnedPawn == null) {
                visualsManager.Reference.ReleaseHeroVisual(Item);
                onFinished.Dispatch();
                return;
            }

            // If effects are pending and not ignored, the caller is told it is finished right
            // away. The kill is left to a polling routine, which is started without a callback.
            if (hasAbilityThatTriggers && !ignoreAbilities) {
                Routine.Start(WaitForDestroyRoutine());
                onFinished.Dispatch();
                return;
            }

            // The visual is released only after the kill animation ends, and the callback runs
            // after the release.
            Routine killAnimation = spawnedPawn.KillPawn();
            killAnimation.OnEndedEvent += () => {
                visualsManager.Reference.ReleaseHeroVisual(Item);
                onFinished?.Invoke();
            };
        }

        /// <summary>
        /// Polls the queue once per second. For example, while two effects from this hero remain it
        /// keeps waiting, and it kills the pawn on the first check that finds none.
        /// </summary>
        private IEnumerator WaitForDestroyRoutine(Action onFinished = null) {

            GameResultQueue resultQueue = gameService.Reference.GameResultQueue;
            bool hasAbilityThatTriggers = resultQueue.RemainingGameResults
               .OfType<GenericAbilityEffectResult>()
               .Any(r => r.Source == Item);

            while (hasAbilityThatTriggers) {
                yield return new WaitForSeconds(1.0f);

                hasAbilityThatTriggers = resultQueue.RemainingGameResults
                    .OfType<GenericAbilityEffectResult>()
                    .Any(r => r.Source == Item);
            }

            // The pawn may have been released during the wait, for example by OnReset, so there
            // may be nothing left to animate.
            if (spawnedPawn == null) {
                onFinished.Dispatch();
                yield break;
            }

            Routine killAnimation = spawnedPawn.KillPawn();
            killAnimation.OnEndedEvent += () => {
                visualsManager.Reference.ReleaseHeroVisual(Item);
                onFinished.Dispatch();
            };
        }

        //-----

        private void InstantiateVisuals() {

            // Releasing here also fires OnDeath, because the event flag is passed as true.
            if (spawnedPawn != null) {
                // Dispose previous visuals
                ReleaseSpawnedVisuals(true);
            }

            // Load new visuals
            TileObjectPoolDataItem heroData = Item.CardTemplate.Visuals.TileObjectPoolType;
            // The prefab is created with Instantiate and later removed with Destroy in
            // ReleaseSpawnedVisuals.
            GameObject heroObject = Instantiate(heroData.Prefab);
            spawnedPawn = heroObject.GetComponent<HeroPawn>();
            // Passing false keeps the prefab's local transform values relative to this object
            // instead of preserving its world pose.
            spawnedPawn.transform.SetParent(transform, false);
        }

        public void ReleaseSpawnedVisuals(bool dispatchEvent = true) {

            // Dispatch event ?
            if (dispatchEvent) {
                // Fires even when no pawn exists, so listeners may get OnDeath from a reset as
                // well as from a real death.
                DispatchOnDeath();
            }

            // Destroy visuals
            if (spawnedPawn != null) {
                Destroy(spawnedPawn.gameObject);
            }
            spawnedPawn = null;
        }

        public void UpdateWorldPosition(Vector3 newPosition) {

            // Updates the collider and indicator as well, so input and the strength display follow
            // the logical position, not the pawn's animated one.
            worldPosition = newPosition;

            if (colliderObject != null) {
                colliderObject.position = newPosition;
            }

            if (strengthIndicator != null) {
                // Reads the pawn's MoveSpeed, so with an indicator assigned this needs a spawned
                // pawn.
                strengthIndicator.Instance.UpdatePosition(worldPosition, SpawnedPawn.MoveSpeed);
            }

            DispatchOnPositionChanged();
        }

        private void DispatchOnDeath() {
            OnDeath?.Invoke();
        }

        private void DispatchOnPositionChanged() {
            if (OnWorldPositionChanged != null) {
                OnWorldPositionChanged(this);
            }
        }

        public void TriggerAbilityTrigger(Action onFinished = null) {
            // Passes the callback to subscribers, who are expected to call it once their trigger
            // presentation ends.
            OnAbilityTriggerActivated?.Invoke(onFinished);
        }

        private void DispatchOnControllerChanged() {
            OnControllerChanged?.Invoke();
        }

        private bool IsResultForMe(IHeroResult gameResult) {
            // Compares the result's hero with the shown item, so each visualizer only reacts to
            // results for its own hero.
            return gameResult.Hero == Item;
        }

        //-----

        public void OnPointerDown(PointerEventData eventData) {
            // Opens the detailed popup with large card visuals outlined in the controller's color,
            // along with the hero's last tile and the matching collection card.
            CollectionCard collectionCard = cardCollectionManager.Reference.GetCard(Item.CardTemplate.Id);
            CardVisuals cardVisuals = visualsManager.Reference.GetCardVisuals(Item, CardVisuals.Size.Big);
            cardVisuals.Outline.SetColor(Item.Controller.Color);
            cardVisuals.Outline.EnableOutline(true);
            DetailedCardPopupWindow.Show(cardVisuals, Item.LastTile, collectionCard);
        }

        public IEnumerator Push(Vector3 targetPosition, float duration) {
            Tweener moveTween = spawnedPawn.transform.DOMove(targetPosition, duration);

            // Unlike MoveUnit, the logical position is updated only after the tween completes, so
            // the collider and indicator move once the push has landed.
            yield return moveTween.WaitForCompletion();

            UpdateWorldPosition(targetPosition);
        }
    }
}

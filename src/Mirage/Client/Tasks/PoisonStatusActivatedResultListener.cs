/*
 * Plays poison damage for a tile object. It registers on the game result queue for poison results
 * that IsResultForMe accepts. Each result gets a poison effect at the unit's or hero's position,
 * then after a delay a damage popup, then a completion signal. Registration happens in
 * OnInitialize and is undone with the same handler and filter in OnReset. Effects and popups are
 * spawned from the pool by its own two helpers.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public sealed class PoisonStatusActivatedResultListener : TileObjectResultTask
    {
        ServiceReference<IGameService> gameService;
        ServiceReference<VisualsManager> visualsManager;

        [SerializeField]
        float effectToPopupTime = 0.2f;
        [SerializeField]
        float popupToFinishTime = 0.2f;

        protected override void OnInitialize()
        {
            var gameResultQueue = this.gameService.Reference.GameResultQueue;
            gameResultQueue.AddResultListener<Results.PoisonStatusActivated>(this.OnPoisonEffectActivated, this.IsResultForMe);
        }

        public override void OnReset()
        {
            var gameResultQueue = this.gameService.Reference.GameResultQueue;
            gameResultQueue.RemoveResultListener<Results.PoisonStatusActivated>(this.OnPoisonEffectActivated, this.IsResultForMe);
        }

        void OnPoisonEffectActivated(Results.PoisonStatusActivated gameResult, System.Action onFinished)
        {
            // A missing tile object or a zero amount shows nothing but still calls onFinished.
            if (gameResult.TileObject == null || gameResult.Amount == 0)
            {
                onFinished();
                return;
            }

            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        System.Collections.IEnumerator ShowEffect(Results.PoisonStatusActivated gameResult, System.Action onFinished)
        {
            // If the object is neither a unit nor a hero, the effect and popup appear at the world
            // origin.
            var targetPosition = Vector3.zero;
            if (gameResult.Unit != null)
            {
                targetPosition = this.visualsManager.Reference.GetUnitVisuals(gameResult.Unit).WorldPosition;
            }
            else if (gameResult.Hero != null)
            {
                targetPosition = this.visualsManager.Reference.GetHeroVisuals(gameResult.Hero).WorldPosition;
            }

            SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.PoisonStatusEffectActivated);

            yield return new WaitForSeconds(this.effectToPopupTime);

            this.ShowIconPopup(targetPosition, gameResult.Amount);

            yield return new WaitForSeconds(this.popupToFinishTime);

            onFinished();
        }

        void ShowIconPopup(Vector3 position, int amount = 0)
        {
            // The amount is negated before display, so a poison amount of 3 is shown as -3.
            amount = amount * -1;

            // The popup is raised half a unit above the target and despawned once its
            // value-display promise completes.
            var icon = SimplePool.SpawnType(EffectIconPoolDataItem.Damage, position + Vector3.up * 0.5f).GetComponent<EffectIcon>();

            var promise = icon.ShowValue(amount);
            promise.Done(() =>
            {
                icon.Despawn();
            });
        }

        Routine SpawnEffectAtPosition(Vector3 position, VisualEffectsPoolDataItem effect, float verticalOffset = 0.1f, float delay = 0f, float duration = 1f)
        {
            // Effects sit 0.1 units above the position by default. The returned routine is the
            // effect's start routine, so a caller could track it.
            var member = SimplePool.SpawnType(effect, position + Vector3.up * verticalOffset);

            var routine = Routine.Start(member.GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(delay, duration));
            return routine;
        }
    }
}

/*
 * Plays a mana-gain ability. A pooled crystal effect shows up to three crystals, and each shown
 * crystal in turn fires a bolt at the player's UI position. ShowBolt marks pending mana on the
 * local or remote mana display and raises the shown value when that bolt's routine finishes. A
 * mana-gain effect also spawns at the player position boltDuration after each launch. onFinished
 * runs after every bolt has launched plus effectToFinish, not when the bolts land.
 */
using System;
using System.Collections;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Camera;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Mirage.UI.Windows.Gameplay;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks {
    public class GiftOfTheWiseEffectListener : GenericEffectListener {
        private ServiceReference<IGrid> grid;
        private ServiceReference<PlayerCardVisualsController> playerCardVisuals;

        [SerializeField] private float effectToBoltTime = 0.5f;
        [SerializeField] private float timeBetweenBolts = 0.3f;
        [SerializeField] private float boltDuration = 1f;
        [SerializeField] private float effectToFinish = 0.5f;
        
        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished) {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished) {
            var poolEffect = SimplePool.SpawnType(VisualEffectsPoolDataItem.GiftOfTheWise, Vector3.zero);
            // The crystal count is capped at 3, so a GenericAmount of 5 still fires three bolts,
            // and 0 gives an empty array and no bolts.
            var crystals = poolEffect.GetComponent<GiftOfTheWiseAbilityEffect>().SetCrystalsActive(Math.Min(gameResult.GenericAmount, 3));
            
            var effectRoutine = Routine.Start(poolEffect.GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(0f, 0.5f));
            yield return new WaitForSeconds(effectToBoltTime);

            var playerType = gameResult.Player.GetPlayerType();
            // This position is computed once and captured by each delayed callback below.
            var playerPosition = GetWorldPositionFromUI(playerType);
            for (var i = 0; i < crystals.Length; i++) {
                ShowBolt(gameResult, crystals[i].transform.position);
                // The callback is not awaited: each mana-gain effect appears boltDuration after
                // its bolt launches, while the loop moves on after timeBetweenBolts.
                Routine.WaitForSeconds(boltDuration, () => {
                    SpawnEffectAtPosition(playerPosition, VisualEffectsPoolDataItem.GenericManaGain);
                });

                yield return new WaitForSeconds(timeBetweenBolts);
            }
            
            yield return new WaitForSeconds(effectToFinish);
            onFinished();
        }

        private void ShowBolt(GenericAbilityEffectResult gameResult, Vector3 boltStartPosition) {
            var playerPosition = GetWorldPositionFromUI(gameResult.Player.GetPlayerType());
            var manaDisplayController = abilityEffectsService.Reference.LocalManaDisplayController;
            // Any player type other than RemotePlayer uses the local mana display.
            if (gameResult.Player.GetPlayerType() == Configs.Players.PlayerType.RemotePlayer)
                manaDisplayController = abilityEffectsService.Reference.RemoteManaDisplayController;

            // Pending mana is added when the bolt launches, and IncreaseManaValue runs when that
            // bolt's routine finishes, so each bolt pairs one pending entry with one increase.
            manaDisplayController.AddPendingMana();
            var routine = FireBolt(boltStartPosition, playerPosition, VisualEffectsPoolDataItem.GenericGainManaBolt, 0.5f, 0.1f, 0f, 1f, 2f);
            routine.OnFinishedEvent += manaDisplayController.IncreaseManaValue;
        }
    }
}

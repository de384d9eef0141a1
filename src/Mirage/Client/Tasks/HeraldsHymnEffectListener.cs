/*
 * Plays a heal ability in timed stages. It spawns an effect on the main affected tile, then heal
 * effects on every affected tile, then heal popups with each tile's value, then calls onFinished,
 * and finally spawns command effects on every tile. The first effect lasts the sum of all four
 * stage times, so it covers the whole sequence. AbilityIterator on the result is raised at the
 * start and lowered only after finishToCommandTime, which is after onFinished has already been
 * called.
 */
using System;
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks {
    public class HeraldsHymnEffectListener : GenericEffectListener {
        [SerializeField] private float effectToHealTime = 1f;
        [SerializeField] private float healToPopupTime = 1f;
        [SerializeField] private float popupToFinishTime = 1f;
        [SerializeField] private float finishToCommandTime = 1f;

        public override bool ShowTrigger => true;
        
        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished) {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished) {
            var targetPosition = Vector3.zero;
            
            // The counter stays raised for the whole sequence, including the time after
            // onFinished; the matching decrement is near the end of this routine.
            gameResult.AbilityIterator += 1;
            targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;
            // The duration is the sum of all four stages, 4s with the defaults, so this effect
            // lasts until the command stage.
            SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.HeraldsHymnAffected, 0.1f, 0f, effectToHealTime + healToPopupTime + popupToFinishTime + finishToCommandTime);
            yield return new WaitForSeconds(effectToHealTime);

            for (var i = 0; i < gameResult.AffectedTiles.Length; i++) {
                var targetTile = gameResult.AffectedTiles[i];
                SpawnEffectAtTile(targetTile, VisualEffectsPoolDataItem.HealEffectAffected, 0.1f, 0f, healToPopupTime);   
            }
            yield return new WaitForSeconds(healToPopupTime);

            for (var i = 0; i < gameResult.AffectedTiles.Length; i++) {
                var targetTile = gameResult.AffectedTiles[i];
                // AffectedTileData is read at the same index as AffectedTiles, so the two arrays
                // must line up entry for entry.
                var targetValue = gameResult.AffectedTileData[i];
                var position = visualsManager.Reference.GetTileVisuals(targetTile).transform.position;
                
                ShowIconPopup(EffectIconPoolDataItem.Heal, position, targetValue);
            }
            yield return new WaitForSeconds(popupToFinishTime);
            // The caller continues from here while this routine keeps running for the command
            // stage below.
            onFinished();

            yield return new WaitForSeconds(finishToCommandTime);
            gameResult.AbilityIterator -= 1;
            
            // The command effects spawn only after the iterator has been lowered.
            for (var i = 0; i < gameResult.AffectedTiles.Length; i++) {
                SpawnEffectAtTile(gameResult.AffectedTiles[i], VisualEffectsPoolDataItem.GenericCommandAffected, 0.1f);
            }
        }
    }
}

/*
 * Plays the moment's-peace sequence. A long-lived effect goes on the affected tile, then freeze
 * effects go on every affected tile not controlled by the result's player. Heal effects follow on
 * all affected tiles, then heal popups on the player's own tiles. The finished callback is invoked
 * before the popup loop, so the caller can continue while popups and the final wait still run.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Pooling;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class MomentsPeaceEffectListener : GenericEffectListener
    {
        public override bool ShowTrigger => true;

        [SerializeField]
        float effectToFreezeTime = 1f;
        [SerializeField]
        float healToPopupTime = 1f;
        [SerializeField]
        float popupToFinishTime = 1f;
        [SerializeField]
        float finishFreezeTime = 1f;

        public override void OnResultActivated(Results.GenericAbilityEffectResult gameResult, Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(Results.GenericAbilityEffectResult gameResult, Action onFinished)
        {
            gameResult.AbilityIterator += 1;

            var targetPosition = this.visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;

            // The effect's duration is the sum of all four delays, for example 1+1+1+1 = 4 seconds
            // with the defaults, so it covers the whole sequence.
            SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.MomentsPeaceAffected, duration: effectToFreezeTime + healToPopupTime + popupToFinishTime + finishFreezeTime);

            yield return new WaitForSeconds(effectToFreezeTime);

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                // Tiles controlled by the acting player are skipped here, so only objects not
                // controlled by that player get the freeze effect.
                if (gameResult.AffectedTiles[i].TileObject.Controller == gameResult.Player)
                {
                    continue;
                }

                SpawnEffectAtTile(gameResult.AffectedTiles[i], VisualEffectsPoolDataItem.FreezeEffect);
            }

            yield return new WaitForSeconds(finishFreezeTime);

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                SpawnEffectAtTile(gameResult.AffectedTiles[i], VisualEffectsPoolDataItem.HealEffectAffected, duration: healToPopupTime);
            }

            yield return new WaitForSeconds(healToPopupTime);

            onFinished();

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                var tile = gameResult.AffectedTiles[i];
                // AffectedTileData is indexed in step with AffectedTiles, so entry i is the heal
                // amount shown for tile i.
                var tileAmount = gameResult.AffectedTileData[i];

                // The reverse filter from the freeze loop: popups appear only on the acting
                // player's own objects.
                if (tile.TileObject.Controller != gameResult.Player)
                {
                    continue;
                }

                var position = this.visualsManager.Reference.GetTileVisuals(tile).transform.position;

                ShowIconPopup(EffectIconPoolDataItem.Heal, position, tileAmount);
            }

            yield return new WaitForSeconds(popupToFinishTime);
        }
    }
}

/*
 * Plays an area heal result. A heal area effect appears at the start position, then a heal effect
 * on each affected tile, then a heal popup per tile with its amount from AffectedTileData, and
 * finally onFinished is called. Each stage is separated by a serialized delay, and an empty
 * AffectedTiles array skips everything and completes at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Routines;
using UnityEngine;
using Pelsara.Pooling;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Configs.AbilityTriggers;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericAreaHealListener : GenericEffectListener
    {
        /// <summary>
        /// With the defaults there are 0.4 + 0.3 + 0.2 = 0.9 seconds from the area effect to
        /// onFinished.
        /// </summary>
        [SerializeField] private float areaToImpactTime = 0.4f;
        [SerializeField] private float impactToPopupTime = 0.3f;
        [SerializeField] private float popupToFinishTime = 0.2f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length <= 0)
            {
                onFinished.Invoke();
                return;
            }

            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // The start point comes from the inherited GetStartPosition helper, not directly from
            // the source tile as in the area damage and command listeners.
            Vector3 startPosition = GetStartPosition(gameResult);

            SpawnEffectAtPosition(startPosition, VisualEffectsPoolDataItem.GenericHealArea, 0.1f);

            yield return new WaitForSeconds(areaToImpactTime);

            for (int tileIndex = 0; tileIndex < gameResult.AffectedTiles.Length; tileIndex++)
            {
                SpawnEffectAtTile(gameResult.AffectedTiles[tileIndex], VisualEffectsPoolDataItem.HealEffectAffected, 0.1f);
            }

            yield return new WaitForSeconds(impactToPopupTime);

            for (int tileIndex = 0; tileIndex < gameResult.AffectedTiles.Length; tileIndex++)
            {
                // Positions are looked up again after the impact delay rather than cached from the
                // previous loop.
                Vector3 position = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[tileIndex]).transform.position;

                // The index matches AffectedTiles, so AffectedTileData needs an entry for every
                // affected tile.
                int healAmount = gameResult.AffectedTileData[tileIndex];
                ShowIconPopup(EffectIconPoolDataItem.Heal, position, healAmount);
            }

            yield return new WaitForSeconds(popupToFinishTime);

            onFinished.Invoke();
        }
    }
}

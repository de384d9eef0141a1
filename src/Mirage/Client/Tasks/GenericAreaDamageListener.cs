/*
 * Plays an area damage result in three timed stages. An area effect appears at the source tile,
 * then a damage effect on every affected tile, then one damage popup per tile showing its value
 * from AffectedTileData, and finally onFinished is invoked. With no affected tiles the callback
 * runs immediately and no routine starts.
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
    public class GenericAreaDamageListener : GenericEffectListener
    {
        /// <summary>
        /// With the defaults the sequence waits 0.5 + 0.3 + 0.2 = 1.0 second in total before
        /// onFinished.
        /// </summary>
        [SerializeField] private float areaToAffectedTime = 0.5f;
        [SerializeField] private float effectToPopupTime = 0.3f;
        [SerializeField] private float popUpToFinishTime = 0.2f;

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
            //area
            SpawnEffectAtTile(gameResult.SourceTile, VisualEffectsPoolDataItem.GenericDamageArea, 0.1f);

            //Delay
            yield return new WaitForSeconds(areaToAffectedTime);

            // Positions are captured in the same loop that spawns the affected effects and are
            // reused for the popups, so each popup appears where that tile's visuals stood when it
            // was hit.
            Vector3[] positions = new Vector3[gameResult.AffectedTiles.Length];
            //Damage
            for (int tileIndex = 0; tileIndex < gameResult.AffectedTiles.Length; tileIndex++)
            {
                positions[tileIndex] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[tileIndex]).transform.position;

                SpawnEffectAtTile(gameResult.AffectedTiles[tileIndex], VisualEffectsPoolDataItem.GenericDamageAffected, 0.1f);
            }

            //Delay
            yield return new WaitForSeconds(effectToPopupTime);

            for (int tileIndex = 0; tileIndex < gameResult.AffectedTiles.Length; tileIndex++)
            {
                // AffectedTileData is read by the same index as AffectedTiles, so it must hold at
                // least one entry per affected tile.
                int strengthChange = gameResult.AffectedTileData[tileIndex];
                ShowIconPopup(EffectIconPoolDataItem.Damage, positions[tileIndex], strengthChange);
            }

            //Delay
            yield return new WaitForSeconds(popUpToFinishTime);

            onFinished.Invoke();
        }
    }
}

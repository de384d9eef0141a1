/*
 * Plays a blizzard ability result as timed visuals: one effect at the world origin, a damage popup
 * on each affected tile, then the completion callback. OnResultActivated starts the coroutine
 * through Routine and returns at once, so the caller learns of the end only through onFinished.
 */
using System;
using System.Collections;
using Pelsara.Framework.Routines;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{

    //
    // VISUAL:
    // - spawn effect
    // - tile damage fx
    // - finish
    //

    public class BlizzardEffectListener : GenericEffectListener
    {
        /// <summary>
        /// Seconds between spawning the blizzard effect and showing the first popup.
        /// </summary>
        [SerializeField]
        float
            effectToPopupTime = 0.5f;
        [SerializeField]
        float
            popupToFinishTime = 0.2f;


        public BlizzardEffectListener()
        {
        }


        public override bool
            ShowTrigger
        {
            get { return true; }
        }


        public override void OnResultActivated(
            Mirage.Client.Results.GenericAbilityEffectResult gameResult,
            Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }


        private IEnumerator ShowEffect(
            Mirage.Client.Results.GenericAbilityEffectResult gameResult,
            Action onFinished)
        {
            //Spawn the effect
            SpawnEffectAtPosition(
                Vector3.zero,
                Mirage.Pooling.VisualEffectsPoolDataItem.BlizzardEffect,
                0,
                0,
                5.0f);
            yield return new WaitForSeconds(effectToPopupTime);
            //Show each popup
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                // AffectedTiles and AffectedTileData are read by the same index, so the data array
                // must be at least as long as the tile array.
                Vector3 popupPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                ShowIconPopup(
                    Mirage.Pooling.EffectIconPoolDataItem.Damage,
                    popupPosition,
                    gameResult.AffectedTileData[i]);
            }
            yield return new WaitForSeconds(popupToFinishTime);
            // Called only after the final delay, so whatever follows waits until the popups have
            // had popupToFinishTime to show.
            onFinished();
        }
    }
}

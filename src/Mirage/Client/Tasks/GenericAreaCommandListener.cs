/*
 * Plays a two-stage visual for an area command result. It first places an area effect on the
 * source tile, then after a delay places an affected effect on every affected tile, and then
 * reports completion. OnResultActivated finishes at once when no tiles are affected; otherwise it
 * starts ShowEffect, which calls onFinished at its end.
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
    public class GenericAreaCommandListener : GenericEffectListener
    {
        /// <summary>
        /// Seconds between the source-tile effect and the affected-tile effects. With the defaults
        /// the whole sequence takes 0.4 + 0.5 = 0.9 seconds.
        /// </summary>
        [SerializeField] private float areaToAffectedTime = 0.4f;
        /// <summary>
        /// Used both as each affected effect's duration and as the final wait, so the callback
        /// fires once those effects have had their full time.
        /// </summary>
        [SerializeField] private float affectedDuration = 0.5f;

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
            SpawnEffectAtTile(gameResult.SourceTile, VisualEffectsPoolDataItem.GenericCommandArea, 0.1f);

            //Delay
            yield return new WaitForSeconds(areaToAffectedTime);

            for (int tileIndex = 0; tileIndex < gameResult.AffectedTiles.Length; tileIndex++)
            {
                SpawnEffectAtTile(gameResult.AffectedTiles[tileIndex], VisualEffectsPoolDataItem.GenericCommandAffected, 0.1f, 0f, duration: affectedDuration);
            }

            //Delay
            yield return new WaitForSeconds(affectedDuration);

            onFinished.Invoke();
        }
    }
}

/*
 * Plays the summon-militia ability: a central effect at the serialized effectPosition, then after
 * effectToAreaTime an effect on every affected tile, then after areaToSpawnTime the result
 * finishes. There is no check for empty results, so with no affected tiles the central effect and
 * both waits still run.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Pooling;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class SummonMilitiaEffectListener : GenericEffectListener
    {
        [SerializeField]
        private float effectToAreaTime = 0.5f;

        [SerializeField]
        private float areaToSpawnTime = 0.5f;

        /// <summary>
        /// Used as a world position, not relative to any tile; the default places the effect at the
        /// world origin.
        /// </summary>
        [SerializeField]
        private Vector3 effectPosition = Vector3.zero;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            SpawnEffectAtPosition(effectPosition, VisualEffectsPoolDataItem.SummonMilitia);
            yield return new WaitForSeconds(effectToAreaTime);

            var positions = new Vector3[gameResult.AffectedTiles.Length];
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                positions[i] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;

                SpawnEffectAtPosition(positions[i], VisualEffectsPoolDataItem.SummonMilitiaAffected);
            }

            yield return new WaitForSeconds(areaToSpawnTime);
            onFinished();
        }
    }
}

/*
 * Shows a destroy result. A damage-area effect is spawned straight from the pool at the source
 * tile, then after a half-second pause a destroy icon appears on each affected tile, and then
 * onFinished is called. Unlike the timed listeners, the last stage is driven by promises: each
 * icon's Show promise is chained to its Despawn, and the set is combined with Promise.All.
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
using Promises;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericAreaDestroyListener : GenericEffectListener
    {
        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length <= 0)
            {
                onFinished.Invoke();
                return;
            }

            Routine.Start(ShowArea(gameResult, onFinished));
        }

        private IEnumerator ShowArea(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            Vector3 startPosition = Vector3.zero;
            // The initial zero is overwritten at once by the source tile's world position.
            startPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;

            // Raised 0.1 units above the tile. The pooled object must carry a PlayAbilityEffect
            // component for the next line.
            PoolMember damageEffect = SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericDamageArea, startPosition + Vector3.up * 0.1f, Quaternion.identity);
            PlayAbilityEffect abilityEffect = damageEffect.GetComponent<PlayAbilityEffect>();

            Routine.Start(abilityEffect.TriggerStartEffectRoutine(0f, 1f));

            // The effect routine is started but not awaited, so the destroy icons follow a fixed
            // 0.5 s after it starts, not after it ends.
            yield return new WaitForSeconds(0.5f);

            yield return ShowAffected(gameResult);

            onFinished.Invoke();
        }

        private IEnumerator ShowAffected(GenericAbilityEffectResult gameResult)
        {
            List<IPromise> promises = new List<IPromise>();

            for (int tileIndex = 0; tileIndex < gameResult.AffectedTiles.Length; tileIndex++)
            {
                Vector3 position = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[tileIndex]).transform.position;

                EffectIcon effectIcon = SimplePool.SpawnType(EffectIconPoolDataItem.Destroy, position).GetComponent<EffectIcon>();
                // Each icon's Despawn is only requested after its Show promise resolves.
                promises.Add(effectIcon.Show().Then(() =>
                {
                    return effectIcon.Despawn();
                }));
            }

            // All per-tile chains are merged into one promise, and this routine yields that single
            // promise.
            yield return Promise.All(promises);
        }
    }
}

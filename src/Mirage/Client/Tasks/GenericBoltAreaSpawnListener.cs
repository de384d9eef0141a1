/*
 * Plays a bolt from the owning player's base to the source tile, followed by an area-spawn effect
 * on that tile, and then calls onFinished. The bolt routine and the area effect routine are
 * started independently. The coroutine only waits fixed times (0.4 s, then 0.5 s), so onFinished
 * fires 0.9 s after launch however long the effects run.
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

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericBoltAreaSpawnListener : GenericEffectListener
    {
        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length <= 0)
            {
                onFinished.Invoke();
                return;
            }

            Routine.Start(FireBolt(gameResult, onFinished));
        }

        private IEnumerator FireBolt(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // The bolt aims at the source tile, not at the affected tiles.
            Vector3 targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
            // The start point is the base of the result's player, looked up by that player's type.
            Vector3 startPosition = abilityEffectsService.Reference.GetPlayerBasePosition(gameResult.Player.GetPlayerType());

            // The bolt spawns 0.5 units above the base, while the arc height given to its routine
            // is 0.3.
            PoolMember boltEffect = SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericSpellBolt, startPosition + Vector3.up * 0.5f);
            PlayBoltEffect playEffect = boltEffect.GetComponent<PlayBoltEffect>();

            Routine.Start(playEffect.TriggerStartEffectRoutine(startPosition, targetPosition, height: 0.3f));
            // A fixed wait, not tied to the end of the bolt routine, before the area effect
            // appears.
            yield return new WaitForSeconds(0.4f);

            ShowArea(gameResult);

            yield return new WaitForSeconds(0.5f);

            onFinished.Invoke();
        }

        private void ShowArea(GenericAbilityEffectResult gameResult)
        {
            Vector3 startPosition = Vector3.zero;
            startPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;

            // Raised 0.1 units above the tile. ShowArea does not wait on the effect routine and
            // leaves all timing to FireBolt's waits.
            PoolMember damageEffect = SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericAreaSpawn, startPosition + Vector3.up * 0.1f, Quaternion.identity);
            PlayAbilityEffect abilityEffect = damageEffect.GetComponent<PlayAbilityEffect>();

            Routine.Start(abilityEffect.TriggerStartEffectRoutine(0f, 1f));
        }
    }
}

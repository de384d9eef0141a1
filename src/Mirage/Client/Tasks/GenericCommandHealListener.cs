/*
 * Plays a command-then-heal sequence on each affected tile. Command effects are spawned on all
 * tiles and awaited together, then heal effects are spawned and a fixed 0.3 s wait follows before
 * onFinished. ShowVisuals chains the two stages so heal effects start only after every command
 * effect routine has finished. No amounts or popups are shown, and effects are spawned directly
 * through the pool.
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
    public class GenericCommandHealListener : GenericEffectListener
    {
        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length <= 0)
            {
                onFinished.Invoke();
                return;
            }

            Routine.Start(ShowVisuals(gameResult, onFinished));
        }

        private IEnumerator ShowVisuals(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            //Commanded
            yield return ShowCommanded(gameResult);

            //Heal
            yield return ShowHealed(gameResult);

            onFinished.Invoke();
        }

        private IEnumerator ShowHealed(GenericAbilityEffectResult gameResult)
        {
            for (int tileIndex = 0; tileIndex < gameResult.AffectedTiles.Length; tileIndex++)
            {
                Vector3 position = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[tileIndex]).transform.position;

                // Spawned 0.2 units above the tile. The heal effect's routine is started but not
                // awaited, so only the 0.3 s wait below paces this stage.
                PoolMember effect = SimplePool.SpawnType(VisualEffectsPoolDataItem.HealEffectAffected, position + Vector3.up * 0.2f);
                Routine.Start(effect.GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(0f, 1f));
            }

            //Delay
            yield return new WaitForSeconds(0.3f);
        }

        private IEnumerator ShowCommanded(GenericAbilityEffectResult gameResult)
        {
            // One routine handle is kept per affected tile so the stage can wait for all of them
            // together.
            Routine[] routines = new Routine[gameResult.AffectedTiles.Length];
            for (int tileIndex = 0; tileIndex < gameResult.AffectedTiles.Length; tileIndex++)
            {
                Vector3 position = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[tileIndex]).transform.position;

                PoolMember effect = SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericCommandAffected, position + Vector3.up * 0.2f);
                PlayAbilityEffect abilityEffect = effect.GetComponent<PlayAbilityEffect>();

                // Routine.Start returns the handle stored at the tile's index, and WaitForRoutines
                // below needs the whole array filled.
                routines[tileIndex] = Routine.Start(abilityEffect.TriggerStartEffectRoutine(0f, 0.5f));
            }

            yield return new WaitForRoutines(routines);
        }
    }
}

/*
 * Plays the dragon hero's ability. After the hero animation starts, a timer kills the hero's pawn
 * while a bolt flies from the source tile to each affected tile. OnResultActivated finishes at
 * once when no tile is affected; otherwise it runs ShowEffect as a routine. ShowEffect picks a
 * spawn, heal or damage sequence for each tile from AffectedTileData and starts one routine per
 * tile, so all bolts fly together. It calls onFinished only after every one of those routines has
 * ended.
 */
using System;
using System.Collections;
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class DragonHeroAbilityEffectListener : GenericEffectListener
    {
        /// <summary>
        /// Seconds after the ability animation starts before the hero pawn is killed. This runs on
        /// its own timer and does not delay the bolts.
        /// </summary>
        [SerializeField]
        private float animationToDeathTime = 0.3f;
        [SerializeField]
        private float animationToEffectTime = 0.3f;

        /// <summary>
        /// Speed and minimum duration are passed unchanged to every FireBolt call below, so all
        /// three bolt kinds share them.
        /// </summary>
        [SerializeField]
        private float boltSpeed = 1f;
        [SerializeField]
        private float boltMinDuration = 0.5f;
        [SerializeField]
        private float boltStartHeight = 1.0f;
        [SerializeField]
        private float boltCurveHeight = 1.0f;

        [SerializeField]
        private float spawnEffectToFinishTime = 0.1f;
        
        /// <summary>
        /// Heal timings: the gap from the impact effect to the popup, then an extra tail that keeps
        /// the heal routine, and so onFinished, waiting longer.
        /// </summary>
        [SerializeField]
        private float healEffectToPopupTime = 1.0f;
        [SerializeField]
        private float healPopupToFinishTime = 0.5f;

        [SerializeField]
        private float damageEffectToPopupTime = 0.5f;
         
        public override bool ShowTrigger { get { return true; } }

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // With no affected tiles the callback fires immediately, with no animation and no pawn
            // kill.
            if (gameResult.AffectedTiles.Length <= 0)
            {
                onFinished.Invoke();
                return;
            }

            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            TriggerHeroAbilityAnimation(gameResult.Source as Hero);

            // The callback form of Routine.WaitForSeconds is not yielded, so the kill runs
            // alongside the wait below. With the defaults, both delays are 0.3s, so the pawn dies
            // as the bolts launch.
            Routine.WaitForSeconds(animationToDeathTime, () =>
            {
                HeroVisuals heroVisuals = visualsManager.Reference.GetHeroVisuals(gameResult.Source as Hero);
                heroVisuals.SpawnedPawn.KillPawn();
            });
            
            // Read once before the wait. Every bolt starts 0.8 units above this tile's position.
            Vector3 startPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;

            yield return new WaitForSeconds(animationToEffectTime);
            
            // One slot per affected tile. AffectedTileData is read with the same index, so the two
            // arrays are treated as parallel.
            Routine[] routines = new Routine[gameResult.AffectedTiles.Length];
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                Vector3 targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                int amount = gameResult.AffectedTileData[i];
                
                // An amount of zero selects the spawn sequence, which shows no popup.
                if(amount == 0) // spawn 
                {
                    routines[i] = Routine.Start(ShowSpawnEffect(startPosition + Vector3.up * 0.8f, targetPosition));
                }
                else if(IsPlayerTheSame(gameResult.Source as TileObject, gameResult.AffectedTiles[i])) // heal 
                {
                    // A non-zero amount on a tile where IsPlayerTheSame holds selects the heal
                    // sequence with that amount.
                    routines[i] = Routine.Start(ShowHealEffect(startPosition + Vector3.up * 0.8f, targetPosition, amount));
                }
                else // damage
                {
                    // Any other non-zero amount selects the damage sequence.
                    routines[i] = Routine.Start(ShowDamageEffect(startPosition + Vector3.up * 0.8f, targetPosition, amount));
                }
            }

            // Waits for all per-tile routines, so the slowest sequence (heal, by default) decides
            // when onFinished fires.
            yield return new WaitForRoutines(routines);
            
            onFinished();
        }

        /// <summary>
        /// Per-tile damage sequence: the bolt, then the impact effect at the target, then the
        /// damage popup after damageEffectToPopupTime. The routine ends at the popup, with no
        /// trailing wait.
        /// </summary>
        private IEnumerator ShowDamageEffect(Vector3 startPosition, Vector3 targetPosition, int amount)
        {
            Routine boltRoutine = FireBolt(startPosition, targetPosition, VisualEffectsPoolDataItem.DragonHeroDamageBolt, boltStartHeight, 0.1f, 0f, 1f, boltCurveHeight, false, false, true, boltSpeed, boltMinDuration);

            // Yielding the bolt's Routine holds this sequence until the bolt has landed.
            yield return boltRoutine;
            SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.DragonHeroDamageAffected);

            yield return new WaitForSeconds(damageEffectToPopupTime);
            ShowIconPopup(EffectIconPoolDataItem.Damage, targetPosition, amount, 0f);
        }

        /// <summary>
        /// Same shape as the damage sequence, plus a trailing healPopupToFinishTime. With the
        /// defaults it lasts 1.5s after impact.
        /// </summary>
        private IEnumerator ShowHealEffect(Vector3 startPosition, Vector3 targetPosition, int amount)
        {
            Routine boltRoutine = FireBolt(startPosition, targetPosition, VisualEffectsPoolDataItem.DragonHeroHealBolt, boltStartHeight, 0.1f, 0f, 1f, boltCurveHeight, false, false, true, boltSpeed, boltMinDuration);

            yield return boltRoutine;
            SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.DragonHeroHealEffect); 

            yield return new WaitForSeconds(healEffectToPopupTime);
            ShowIconPopup(EffectIconPoolDataItem.Heal, targetPosition, amount, 0f);

            yield return new WaitForSeconds(healPopupToFinishTime);
        }

        /// <summary>
        /// Spawn sequence: no popup, and it ends spawnEffectToFinishTime after the spawn effect
        /// appears.
        /// </summary>
        private IEnumerator ShowSpawnEffect(Vector3 startPosition, Vector3 targetPosition)
        {
            Routine boltRoutine = FireBolt(startPosition, targetPosition, VisualEffectsPoolDataItem.DragonHeroSpawnBolt, boltStartHeight, 0.1f, 0f, 1f, boltCurveHeight, false, false, true, boltSpeed, boltMinDuration);
            
            yield return boltRoutine;
            SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.DragonHeroSpawnEffect);

            yield return new WaitForSeconds(spawnEffectToFinishTime);
        }
    }
}

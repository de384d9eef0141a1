/*
 * Plays a hero ability as a stream of bolts from the source tile to the affected tiles, with one
 * bolt per damagePerBolt of each tile's value, shuffled and staggered over time. OnResultActivated
 * finishes at once when no tiles are affected. Otherwise ShowEffect runs as a routine that drives
 * the hero's ability loop, starts one FireBoltRoutine per bolt, and calls onFinished after the
 * last bolt's popup time plus popupToFinishTime. Each FireBoltRoutine on its own flies its bolt,
 * spawns an impact effect, then shows a damage popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks {
    public class BruteHeroAbilityEffectListener : GenericEffectListener {
        
        /// <summary>
        /// Times are in seconds. The last bolt's wait in ShowEffect is derived from boltDuration,
        /// effectToPopupTime and boltToAnimationEndTime, so changing any of them shifts when
        /// onFinished fires.
        /// </summary>
        [SerializeField] private float boltDuration = 1f;
        [SerializeField] private float timeBetweenBolts = 0.2f;
        [SerializeField] private float effectToPopupTime = 0.3f;
        [SerializeField] private float popupToFinishTime = 0.5f;
        [SerializeField] private float boltToAnimationEndTime = 0.3f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished) {
            if (gameResult.AffectedTiles.Length <= 0) {
                onFinished();
                return;
            }
            
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished) {
            var heroPawn = visualsManager.Reference.GetHeroVisuals(gameResult.SourceTile.Hero).SpawnedPawn;
            heroPawn.StartAbilityLoop(2);
            
            var damagePerBolt = gameResult.GenericAmount;
            var startPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
            
            var positions = new List<Vector3>();
            for (var index = 0; index < gameResult.AffectedTiles.Length; index++) {
                var position = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[index]).transform.position;
                // Tiles that hold a base aim the bolts at a player position instead of the tile
                // centre.
                if (gameResult.AffectedTiles[index].Base != null) {
                    position = GetPlayerPositionFromTile(gameResult.AffectedTiles[index]);
                }
                
                var targetValue = gameResult.AffectedTileData[index];
                // totalBolts is the tile's value divided by the per-bolt amount; a value of 6 at 2
                // per bolt adds three entries for that position.
                var totalBolts = targetValue / damagePerBolt;
                for (var boltIndex = 0; boltIndex < totalBolts; boltIndex++) {
                    positions.Add(position);
                }
            }
            // Shuffling interleaves the targets, so consecutive bolts mostly hit different tiles.
            positions.Shuffle();
            // With no bolts the loop below never runs, so the ability loop started above has to be
            // ended here. onFinished still follows after popupToFinishTime.
            if (positions.Count == 0) {
                heroPawn.EndAbilityLoop(2);
            }
            
            for (var index = 0; index < positions.Count; index++) {
                var pos = positions[index];
                // Consecutive bolts aimed at the same spot get a random horizontal offset of 0.1
                // to 0.3 units, so their impacts and popups do not stack exactly.
                if (index > 0 && positions[index - 1] == pos) {
                    var randomDirection = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f));
                    pos += UnityEngine.Random.Range(0.1f, 0.3f) * randomDirection.normalized;
                }
                
                // The bolt routine is started without waiting, so bolts overlap in flight.
                Routine.Start(FireBoltRoutine(startPosition, pos, damagePerBolt));

                // On the last bolt, the loop is ended boltToAnimationEndTime in, then the routine
                // waits the rest of boltDuration plus effectToPopupTime, which is until that
                // bolt's popup. With the defaults this is 0.3s, then 1.0s.
                if (index == positions.Count - 1) {
                    yield return new WaitForSeconds(boltToAnimationEndTime);
                    heroPawn.EndAbilityLoop(2);
                    yield return new WaitForSeconds(boltDuration + effectToPopupTime - boltToAnimationEndTime);
                } else {
                    yield return new WaitForSeconds(timeBetweenBolts);
                }
            }

            yield return new WaitForSeconds(popupToFinishTime);
            onFinished();
        }

        private IEnumerator FireBoltRoutine(Vector3 startPosition, Vector3 endPosition, int damagePerBolt) {
            FireBolt(startPosition, endPosition, VisualEffectsPoolDataItem.BruteHeroBolt, 
                0.5f, 0.1f, 0f, boltDuration);
            
            yield return new WaitForSeconds(boltDuration);
            
            SpawnEffectAtPosition(endPosition, VisualEffectsPoolDataItem.BruteHeroAffected);
            yield return new WaitForSeconds(effectToPopupTime);

            ShowIconPopup(EffectIconPoolDataItem.Damage, endPosition, damagePerBolt);
        }
    }
}

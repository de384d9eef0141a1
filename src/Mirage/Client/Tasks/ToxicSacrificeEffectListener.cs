/*
 * Plays the toxic-sacrifice ability. A poison effect appears on the sacrificed tile, then poison
 * bolts fly from it to every target, and poison and status effects land on the targets. Finally a
 * destroy effect plays on the source and damage popups appear. AbilityIterator is raised by one
 * only while the source tile is read, and lowered again before the targets are collected.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class ToxicSacrificeEffectListener : GenericEffectListener
    {
        [SerializeField]
        private float effectDuration = 2f;

        [SerializeField]
        private float effectToBoltTime = 1f;

        [SerializeField]
        private float boltStartHeight = 1f;

        [SerializeField]
        private float boltDuration = 1f;

        [SerializeField]
        private float boltToPopupTime = 1f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            gameResult.AbilityIterator += 1;
            var sourcePosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;
            SpawnEffectAtPosition(sourcePosition, VisualEffectsPoolDataItem.ToxicSacrificeAffected, 0.1f, 0f, effectDuration);

            yield return new WaitForSeconds(effectToBoltTime);

            gameResult.AbilityIterator -= 1;
            Vector3[] targetPositions = GetTargetPositions(gameResult);

            // Bolts are not awaited; a separate timer of boltDuration spawns the impact effects.
            // GetTargetPositions must therefore return one position per affected tile, in the same
            // order.
            FireBolts(sourcePosition, targetPositions,
                VisualEffectsPoolDataItem.GenericPoisonBolt,
                startVerticalOffset: boltStartHeight,
                duration: boltDuration,
                height: 2f
            );

            Routine.WaitForSeconds(boltDuration, () => {
                for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
                {
                    SpawnEffectAtPosition(targetPositions[i], VisualEffectsPoolDataItem.GenericPoisonAffected);

                    var damage = gameResult.AffectedTileData[i];
                    var tileStrength = gameResult.AffectedTiles[i].TileObject.Strength;
                    // Tiles the damage will kill get no lingering status effect: strength 3 with
                    // damage 3 is skipped, while strength 5 with damage 2 gets one.
                    if (tileStrength - damage <= 0)
                    {
                        continue;
                    }

                    SpawnStatusEffectAtTile(gameResult.AffectedTiles[i], VisualEffectsPoolDataItem.GenericPoisonStatusEffect);
                }
            });

            yield return new WaitForSeconds(boltToPopupTime);

            // onFinished runs before the destroy effect and popups, so they play while the next
            // result proceeds.
            onFinished();

            SpawnEffectAtPosition(sourcePosition, VisualEffectsPoolDataItem.GenericDestroyEffect);
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                ShowIconPopup(
                    EffectIconPoolDataItem.Damage,
                    targetPositions[i],
                    gameResult.AffectedTileData[i]);
            }
        }
    }
}

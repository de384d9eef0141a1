/*
 * Plays the swift-vengeance ability as a ground crack running from the owning player's base line
 * to the affected tile. The crack effect is placed, aimed and stretched to reach the target. After
 * a delay, damage to the base is shown if there is any. A hit effect then plays at the target, and
 * onFinished is called before a final destroy effect is spawned.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class SwiftVengeanceEffectListener : GenericEffectListener
    {
        [SerializeField]
        private float effectToBaseDamageTime = 1f;

        [SerializeField]
        private float baseDamageToPopupTime = 1f;

        [SerializeField]
        private float baseDamageToHitTime = 1f;

        [SerializeField]
        private float hitToDestroyTime = 1f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // Read before AbilityIterator is incremented, while AffectedTile below is read after
            // the increment.
            var damageToBase = gameResult.AffectedTileDataAmount;
            gameResult.AbilityIterator += 1;

            var targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;
            var playerType = gameResult.Player.GetPlayerType();
            var basePosition = abilityEffectsService.Reference.GetPlayerBasePosition(playerType);

            // The crack starts on the ground at the target's x and the base's z, then moves one
            // unit toward the target. For example, a target at (3, 0, 5) with base z 0 gives (3,
            // 0, 0) and a direction of (0, 0, 5), which puts the crack at (3, 0, 1).
            Vector3 crackPosition;
            crackPosition.x = targetPosition.x;
            crackPosition.y = 0f;
            crackPosition.z = basePosition.z;

            var direction = targetPosition - crackPosition;
            crackPosition += direction.normalized;

            var poolEffect = SimplePool.SpawnType(
                VisualEffectsPoolDataItem.SwiftVengeanceBase,
                crackPosition, 
                Quaternion.identity
            );
            poolEffect.transform.LookAt(targetPosition);

            var effectRoutine = Routine.Start(
                poolEffect.GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(0f, 0.5f)
            );

            // The effect faces the target, so stretching its local z to the crack-to-target
            // distance makes it reach the tile; in the example above that length is 4.
            var effectTransform = poolEffect.GetComponent<Transform>();
            var scale = effectTransform.localScale;
            scale.z = Vector3.Distance(crackPosition, targetPosition);
            effectTransform.localScale = scale;

            yield return new WaitForSeconds(effectToBaseDamageTime);

            if (damageToBase > 0)
            {
                SpawnEffectAtPosition(
                    crackPosition, VisualEffectsPoolDataItem.SwiftVengeanceBaseDamage,
                    0.1f, 0f, 1f, true, targetPosition
                );
                // The popup is scheduled without yielding, so the baseDamageToHitTime wait runs
                // alongside its delay.
                Routine.WaitForSeconds(baseDamageToPopupTime, () => {
                    ShowIconPopup(
                        EffectIconPoolDataItem.Damage,
                        basePosition,
                        damageToBase
                    );
                });
            }

            yield return new WaitForSeconds(baseDamageToHitTime);

            var lookAtDirection = targetPosition - crackPosition;
            // In the example above this is (3, 0, 2), one unit from the crack toward the target,
            // so the hit effect is aimed back along the crack.
            var lookAtPosition = crackPosition + lookAtDirection.normalized;

            SpawnEffectAtPosition(
                targetPosition, VisualEffectsPoolDataItem.SwiftVengeanceHit,
                0.1f, 0f, 1f, true, lookAtPosition
            );

            yield return new WaitForSeconds(hitToDestroyTime);

            // Completion is signalled first, so the destroy effect plays while the queue moves on.
            onFinished();
            SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.GenericDestroyEffect);
        }
    }
}

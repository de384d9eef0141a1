/*
 * Animates a nail bomb: an explosion effect at the world origin, then after a delay one bolt per
 * affected tile. Each bolt runs in its own routine that flies, spawns a damage effect and shows a
 * damage popup. ShowEffect does not wait on the bolt routines. It waits a fixed span before
 * calling onFinished.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Pooling;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class NailBombEffectListener : GenericEffectListener
    {
        public override bool ShowTrigger => true;

        [SerializeField]
        VisualEffectsPoolDataItem effectType;

        [SerializeField]
        List<VisualEffectsPoolDataItem> boltVisuals;
        [SerializeField]
        Vector3 boltStartPosition;

        [SerializeField]
        float effectToBoltTime = 0.5f;
        [SerializeField]
        float minBoltDuration = 0.5f;
        [SerializeField]
        float maxBoltDuration = 0.5f;
        [SerializeField]
        float effectToPopupTime = 0.5f;
        [SerializeField]
        float popupToFinishTime = 0.5f;

        public override void OnResultActivated(Results.GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        IEnumerator ShowEffect(Results.GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            // Nail explosion point
            SpawnEffectAtPosition(Vector3.zero, this.effectType);

            yield return new WaitForSeconds(this.effectToBoltTime);

            // Fire off bolts
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                var tile = gameResult.AffectedTiles[i];
                var tilePosition = this.visualsManager.Reference.GetTileVisuals(tile).transform.position;

                // Bases need to use the player position instead so the bolt hits the player and not the ground
                if (tile.Base != null)
                {
                    tilePosition = GetPlayerPositionFromTile(tile);
                }

                var effectTotalDamage = gameResult.AffectedTileData[i];

                // Bolts are started without waiting on each other, so they all fly at once.
                Routine.Start(this.FireNailBolt(effectTotalDamage, tilePosition));
            }

            // The fixed wait is maxBoltDuration plus the popup and finish delays. Individual bolt
            // routines are not awaited.
            yield return new WaitForSeconds(this.maxBoltDuration + this.effectToPopupTime + this.popupToFinishTime);

            onFinished();
        }

        IEnumerator FireNailBolt(int totalDamage, Vector3 endPosition)
        {
            // Higher damage scatters the landing point: a random horizontal unit vector scaled by
            // 0.13 per point above 1, capped at 0.4. For example, damage 1 lands exactly on
            // target, damage 3 lands 0.26 away, and damage 5 or more lands 0.4 away.
            endPosition += Mathf.Min(0.4f, 0.13f * (totalDamage - 1)) * GetRandomOffset();

            var visuals = this.boltVisuals.Random();

            // Interpolate bolt travel time based on distance
            var distance = Vector3.Distance(boltStartPosition, endPosition);
            // InverseLerp clamps distance to 0..1 between 0.5 and 3 units. A 1.75-unit distance
            // gives 0.5 and a duration halfway between the min and max settings. Anything under
            // 0.5 units uses the minimum.
            var lerp = Mathf.InverseLerp(0.5f, 3f, distance);
            var duration = Mathf.Lerp(minBoltDuration, maxBoltDuration, lerp);

            // Randomize speed
            duration *= Random.Range(0.67f, 1.5f);

            this.FireBolt(boltStartPosition, endPosition, visuals, 0.5f, duration: duration);

            yield return new WaitForSeconds(duration);

            this.SpawnEffectAtPosition(endPosition, VisualEffectsPoolDataItem.GenericDamageAffected);

            yield return new WaitForSeconds(this.effectToPopupTime);

            this.ShowIconPopup(EffectIconPoolDataItem.Damage, endPosition, totalDamage);
        }

        Vector3 GetRandomOffset()
        {
            // Random x and z in [-1, 1] are normalized to unit length on the ground plane. A zero
            // vector normalizes to zero, which gives no offset.
            var offset = new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f));

            offset = offset.normalized;

            return offset;
        }
    }
}

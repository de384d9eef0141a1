/*
 * Plays a knight building's ranged attack on a single target tile. OnResultActivated either
 * completes at once when there is nothing to show, or starts the ShowEffect coroutine. ShowEffect
 * aims the building, fires a pooled arrow bolt, resets the aim, then spawns an impact effect and a
 * damage popup before invoking onFinished.
 */
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class B002_KnightBuildingAbilityEffectListener : GenericEffectListener
    {
        public override bool ShowTrigger => true;

        [SerializeField]
        private float startHeightOffset;
        [SerializeField]
        private float endHeightOffset;

        [SerializeField]
        private float animationDelay = 0.2f;
        [SerializeField]
        private float boltDuration = 0.5f;
        [SerializeField]
        private float effectToPopupTime = 0.3f;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            // With no affected tile or no source tile there is nothing to animate, so the callback
            // still runs immediately and whoever waits on this result can continue.
            if (gameResult.AffectedTiles.Length <= 0 || gameResult.SourceTile == null)
            {
                onFinished();
                return;
            }

            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            // The bolt starts above the source tile and ends above the single AffectedTile, each
            // raised by its own inspector offset.
            Vector3 startPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position +
                                    Vector3.up * startHeightOffset;
            Vector3 targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position +
                                     Vector3.up * endHeightOffset;

            yield return RotateBuildingAimingPart(gameResult.SourceTile, targetPosition);

            // This timer is not awaited, so the bolt below is fired without waiting for it, and
            // the building animation triggers animationDelay seconds later (0.2 s by default).
            Routine.WaitForSeconds(animationDelay, () => { TriggerBuildingAbilityAnimation(gameResult.SourceTile); });

            yield return FireBolt(startPosition, targetPosition, VisualEffectsPoolDataItem.B002KnightBuildingArrow,
                0.5f, 0.1f, 0, boltDuration);

            // The aiming part returns to rest only after the bolt coroutine has completed.
            ResetBuildingAimingPart(gameResult.SourceTile);

            SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.GenericDamageAffected);

            // The damage popup appears effectToPopupTime after the impact effect (0.3 s by
            // default).
            yield return new WaitForSeconds(effectToPopupTime);

            ShowIconPopup(EffectIconPoolDataItem.Damage, targetPosition, gameResult.AffectedTileDataAmount);

            onFinished();
        }
    }
}

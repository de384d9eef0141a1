/*
 * Plays a building's bolt attack for a GenericAbilityEffectResult. Results with no affected tiles
 * or no source tile finish immediately. Otherwise a routine aims the building at the target,
 * triggers its ability animation, waits, and fires a bolt, waiting for it to finish. It then
 * resets the aim, spawns the impact effect and, after a further delay, shows a damage popup with
 * the result's AffectedTileDataAmount before calling onFinished.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class RodentBuildingAbilityEffectListener : GenericEffectListener
    {
        [SerializeField]
        private float startHeightOffset;

        [SerializeField]
        private float endHeightOffset;

        [SerializeField]
        private float animationToBoltTime = 0.8f;


        [SerializeField]
        private float boltDuration = 1f;

        [SerializeField]
        private float effectToPopupTime = 0.3f;

        public override bool ShowTrigger => true;
        

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length <= 0 || gameResult.SourceTile == null)
            {
                onFinished();
                return;
            }

            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            var startPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
            // Both heights are serialized offsets added to the tile visuals' positions. The end
            // offset is dropped when the target is replaced by the player position below.
            startPosition.y += startHeightOffset;
            var targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;
            targetPosition.y += endHeightOffset;

            if (gameResult.AffectedTile.Base != null)
            {
                targetPosition = GetPlayerPositionFromTile(gameResult.AffectedTile);
            }

            // This is yielded, so the animation does not start until the aiming routine has
            // finished.
            yield return RotateBuildingAimingPart(gameResult.SourceTile, targetPosition);
            TriggerBuildingAbilityAnimation(gameResult.SourceTile);

            yield return new WaitForSeconds(animationToBoltTime);
            yield return FireBolt(
                startPosition,
                targetPosition,
                VisualEffectsPoolDataItem.RodentBuildingBolt,
                startVerticalOffset: 0.5f,
                duration: boltDuration,
                height: 2f
            );

            ResetBuildingAimingPart(gameResult.SourceTile);
            SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.RodentBuildingAffected);

            yield return new WaitForSeconds(effectToPopupTime);
            ShowIconPopup(
                EffectIconPoolDataItem.Damage,
                targetPosition,
                gameResult.AffectedTileDataAmount
            );

            // Called only after the popup is shown, so the next result waits for the whole
            // sequence.
            onFinished();
        }
    }
}

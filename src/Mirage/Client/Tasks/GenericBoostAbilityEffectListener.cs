/*
 * Plays a timed visual for a generic ability result: an area effect and then an affected effect at
 * the source tile, followed by a heal icon popup over the affected tile. OnResultActivated decides
 * whether anything is shown. Otherwise it hands the work to the ShowEffect routine, which calls
 * onFinished when its last wait ends.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericBoostAbilityEffectListener : GenericEffectListener
    {
        #region References

        private ServiceReference<IGrid> grid;

        #endregion

        #region Serialized Fields

        [SerializeField] private float areaToEffectTime = 0.8f;
        [SerializeField] private float effectToPopupTime = 0.3f;
        [SerializeField] private float popUpToFinishTime = 0.2f;

        #endregion

        public override bool ShowTrigger { get { return true; } }

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // Sums the per-tile amounts so that a result whose amounts cancel out or are all zero,
            // such as {3, -3}, is skipped. The loop indexes AffectedTileData up to
            // AffectedTiles.Length, so AffectedTileData needs at least that many entries.
            int totalAmount = 0;
            for (int t = 0; t < gameResult.AffectedTiles.Length; t++)
                totalAmount += (gameResult.AffectedTileData[t]);

            if (gameResult.AffectedTiles.Length <= 0 || gameResult.SourceTile == null || totalAmount == 0)
            {
                onFinished();
                return;
            }

            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        /// <summary>
        /// With the default timings the sequence lasts 0.8 + 0.3 + 0.2 = 1.3 seconds before
        /// onFinished runs.
        /// </summary>
        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            SpawnEffectAtTile(gameResult.SourceTile, VisualEffectsPoolDataItem.ReverseHealArea);
            yield return new WaitForSeconds(areaToEffectTime);

            SpawnEffectAtTile(gameResult.SourceTile, VisualEffectsPoolDataItem.HealEffectAffected);
            yield return new WaitForSeconds(effectToPopupTime);

            var targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;
            ShowIconPopup(EffectIconPoolDataItem.Heal, targetPosition, gameResult.AffectedTileDataAmount);
            yield return new WaitForSeconds(popUpToFinishTime);

            onFinished();
        }
    }
}

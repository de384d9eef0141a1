/*
 * Shows a potion-of-growth effect on the result's affected tile, then after effectToPopupTime a
 * heal popup with the result's amount, then after popupToFinishTime calls onFinished. The sequence
 * takes the sum of both delays, 0.7 seconds with the defaults.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Pooling;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class PotionOfGrowthEffectListiner : GenericEffectListener
    {
        public override bool ShowTrigger => true;

        [SerializeField]
        float effectToPopupTime = 0.5f;
        [SerializeField]
        float popupToFinishTime = 0.2f;

        public override void OnResultActivated(Results.GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // onFinished is handed into the routine, so completion is signalled only at its end.
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        IEnumerator ShowEffect(Results.GenericAbilityEffectResult gameResult, Action onFinished)
        {
            var targetPosition = this.visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;

            SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.PotionOfGrowth);

            yield return new WaitForSeconds(effectToPopupTime);

            var heal = gameResult.AffectedTileDataAmount;
            this.ShowIconPopup(EffectIconPoolDataItem.Heal, targetPosition, heal);

            yield return new WaitForSeconds(this.popupToFinishTime);

            onFinished();
        }
    }
}

/*
 * Shows the marked-as-prey effect on the single affected tile and picks one of two endings by
 * comparing the target's strength with the result's amount.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Pooling;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class MarkedAsPreyEffectListener : GenericEffectListener
    {
        public override bool ShowTrigger => true;

        [SerializeField]
        string effectDeathtriggerName;
        [SerializeField]
        float effectDuration = 2f;

        public override void OnResultActivated(Results.GenericAbilityEffectResult gameResult, Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        IEnumerator ShowEffect(Results.GenericAbilityEffectResult gameResult, Action onFinished)
        {
            var sourcePosition = this.visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;

            SpawnEffectAtPosition(out var effect, sourcePosition, VisualEffectsPoolDataItem.MarkedAsPreyAffected);

            // If strength exceeds the amount, the target survives: wait, then show a damage popup.
            // Otherwise, for example strength 3 and amount 3, the spawned effect's animator gets
            // the death trigger and no popup is shown.
            if (gameResult.AffectedTile.TileObject.Strength > gameResult.AffectedTileDataAmount)
            {
                yield return new WaitForSeconds(effectDuration);

                ShowIconPopup(EffectIconPoolDataItem.Damage, sourcePosition, gameResult.AffectedTileDataAmount);
            }
            else
            {
                effect.GetComponent<Animator>().SetTrigger(effectDeathtriggerName);

                yield return new WaitForSeconds(effectDuration);
            }

            // The iterator is advanced only after either ending has finished its wait.
            gameResult.AbilityIterator += 1;

            onFinished();
        }
    }
}

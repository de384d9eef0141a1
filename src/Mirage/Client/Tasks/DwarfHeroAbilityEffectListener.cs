/*
 * Shows the dwarf hero's ability as a burst at the player position of the source tile. It triggers
 * the hero animation, spawns the base effect, then shows a heal popup for AffectedTileDataAmount.
 * With the default timings onFinished runs about 1.5s after start.
 */
using UnityEngine;
using System.Collections;
using System;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using Pelsara.Framework.Routines;

namespace Pelsara.Mirage.Client.Tasks
{
    public class DwarfHeroAbilityEffectListener : GenericEffectListener
    {
        [SerializeField]
        private float animationToEffectTime = 0.5f;
        [SerializeField]
        private float effectToPopupTime = 0.5f;
        [SerializeField]
        private float popupToFinishTime = 0.5f;

        public override bool ShowTrigger { get { return true; } }

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // A result without an affected tile finishes immediately, with no animation.
            if (gameResult.AffectedTile == null)
            {
                onFinished();
                return;
            }
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            TriggerHeroAbilityAnimation(gameResult.SourceTile);
            
            yield return new WaitForSeconds(animationToEffectTime);

            // Read after the animation delay. The same position is used for both the effect and
            // the popup.
            Vector3 position = GetPlayerPositionFromTile(gameResult.SourceTile);
            
            SpawnEffectAtPosition(position, VisualEffectsPoolDataItem.DwarfHeroBaseEffect);

            yield return new WaitForSeconds(effectToPopupTime);

            ShowIconPopup(EffectIconPoolDataItem.Heal, position, gameResult.AffectedTileDataAmount);

            yield return new WaitForSeconds(popupToFinishTime);

            onFinished();
        }
    }
}

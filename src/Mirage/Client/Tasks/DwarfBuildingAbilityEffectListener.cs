/*
 * Animates a dwarf building's healing bolt. The building at the source tile plays its ability
 * animation, and a bolt then flies to the result's AffectedTile. A heal effect and a heal popup
 * with AffectedTileDataAmount follow at that tile. onFinished runs right after the popup, with no
 * trailing wait. Results without affected tiles or without a source tile finish immediately, since
 * both positions are needed.
 */
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using System;
using System.Collections;
using UnityEngine;
using Pelsara.Framework.Routines;

namespace Pelsara.Mirage.Client.Tasks
{ 
    public class DwarfBuildingAbilityEffectListener : GenericEffectListener
    {
        [SerializeField]
        private float animationToBoltTime = .5f;

        [SerializeField]
        private float boltDuration = 1f;

        [SerializeField]
        private float effectToPopupTime = .3f;

        public override bool ShowTrigger { get { return true; } }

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
            var targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;
            
            TriggerBuildingAbilityAnimation(gameResult.SourceTile);
            yield return new WaitForSeconds(animationToBoltTime);
            yield return FireBolt(startPosition, targetPosition, VisualEffectsPoolDataItem.DwarfBuildingBolt, 0.5f, 0.1f, 0f, boltDuration, 2f);
            SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.HealEffectAffected);           
            // With the defaults the popup appears 0.3 seconds after the heal effect is spawned,
            // and onFinished is called in the same frame as the popup.
            yield return new WaitForSeconds(effectToPopupTime);            
            ShowIconPopup(EffectIconPoolDataItem.Heal, targetPosition, gameResult.AffectedTileDataAmount);
           
            onFinished();       
        }
    }
}

/*
 * Shows a reverse damage area. It plays an area effect at the source tile, shows a damage popup at
 * the result's AffectedTile after effectToPopupTime, and calls onFinished after popUpToFinishTime.
 * Only that single AffectedTile gets a popup, with AffectedTileDataAmount as its value. Empty
 * results finish at once.
 */
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using System;
using System.Collections;
using UnityEngine;
using Pelsara.Framework.Routines;

namespace Pelsara.Mirage.Client.Tasks
{ 
    public class ReverseDamageAreaAbilityEffectListener : GenericEffectListener
    {

        [SerializeField]
        private float effectToPopupTime = .3f;

        [SerializeField]
        private float popUpToFinishTime = .2f;

        public override bool ShowTrigger { get { return true; } }

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length <= 0)
            {
                onFinished();
                return;
            }
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished) 
        {
            SpawnEffectAtTile(gameResult.SourceTile, VisualEffectsPoolDataItem.ReverseDamageArea);
            yield return new WaitForSeconds(effectToPopupTime);           
            var targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;          
            ShowIconPopup(EffectIconPoolDataItem.Damage, targetPosition, gameResult.AffectedTileDataAmount);
            // With the defaults the whole sequence takes 0.3 + 0.2 = 0.5 seconds.
            yield return new WaitForSeconds(popUpToFinishTime);
            onFinished();       
        }
    }
}

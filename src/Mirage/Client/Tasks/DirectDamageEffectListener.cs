/*
 * Shows a direct damage hit on the result's AffectedTile. It plays an effect at the tile, shows a
 * damage popup with AffectedTileDataAmount after effectToPopupTime, and calls onFinished after
 * popupToFinishTime. With the defaults this takes 0.7 seconds in all. Empty results call
 * onFinished at once.
 */
using Pelsara.Framework.Audio;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;

using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Pelsara.Mirage.Graphics;

namespace Pelsara.Mirage.Client.Tasks
{ 
    public class DirectDamageEffectListener : GenericEffectListener
    {

        [SerializeField]
        private float effectToPopupTime = .5f;

        [SerializeField]
        private float popupToFinishTime = .2f;

        public override bool ShowTrigger { get { return true; } }

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length <= 0)
            {
                onFinished();
                return;
            }
            Routine.Start(ShowEffect(gameResult,onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished ) 
        {
            var targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;
            var direction = Vector3.forward;

            // For the remote player the direction is flipped, so the extra point passed to the
            // effect lies one unit behind the tile along world forward instead of ahead of it.
            if (gameResult.Player.GetPlayerType() == PlayerType.RemotePlayer)
            {
                direction = -Vector3.forward;
            }
            SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.DirectDamageEffect, 0.1f, 0, 1f, true, targetPosition + direction);
            yield return new WaitForSeconds(effectToPopupTime);            
            ShowIconPopup(EffectIconPoolDataItem.Damage, targetPosition, gameResult.AffectedTileDataAmount);
            yield return new WaitForSeconds(popupToFinishTime);
            onFinished();       
        }
    }
}

/*
 * Plays the dark harvest animation for a result. After an initial delay it plays a sound and
 * spawns a staggered effect on each unit or hero tile whose controller has the acting player's
 * type. It then shows a damage popup for each affected tile. The popup wait grows with the number
 * of effects spawned, so the popups follow the last staggered effect. There is no empty-result
 * shortcut, so the full sequence always runs before onFinished.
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
    public class DarkHarvestEffectListener : GenericEffectListener
    {
        [SerializeField]
        private AudioGroup audio = null;

        [SerializeField]
        private float effectStartTime = 1f;

        [SerializeField]
        private float effectLifeTime = 1f;

        [SerializeField]
        private float effectStagger = .1f;

        [SerializeField]
        private float damagePopupDelay = 1f;

        [SerializeField]
        private float finishDelay = 1f;

        public override bool ShowTrigger { get { return true; } }

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            yield return new WaitForSeconds(effectStartTime);

            audio.PlayRandom(0);
            var board = gameService.Reference.GameBoard;

            int effectCount = 0;
            for (int i=0; i< board.Count; i++)
            {
                var tile = gameService.Reference.GameBoard[i];
                if (tile.TileObject == null)
                {
                    continue;
                }
                var isMyTile = gameResult.Player.GetPlayerType() == tile.TileObject.Controller.GetPlayerType();
                if (!isMyTile)
                {
                    continue;
                }

                if (tile.Unit != null || tile.Hero != null)
                {
                    // Integer and float halves are equal only for even indices. For example, i = 4
                    // gives 2 and 2.0, while i = 5 gives 2 and 2.5, so the two effect variants
                    // alternate by board index.
                    if (i / 2 == i / 2.0f)
                    {
                        SpawnEffectAtTile(tile, VisualEffectsPoolDataItem.DarkHarvestEven, .1f, effectStagger * effectCount,effectLifeTime);
                    }
                    else
                    {
                        SpawnEffectAtTile(tile, VisualEffectsPoolDataItem.DarkHarvestOdd, .1f, effectStagger * effectCount, effectLifeTime);
                    }
                    // effectCount rises only when an effect is spawned, so with the default
                    // stagger of 0.1 the fourth argument runs 0, 0.1, 0.2 and so on.
                    effectCount++;
                }
            }  

            // With the defaults and four effects, this waits 1 + 0.1 × 4 = 1.4 seconds.
            yield return new WaitForSeconds(damagePopupDelay + effectStagger * effectCount);

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {

                var affectedTile = gameResult.AffectedTiles[i];
                // AffectedTileData is read at the same index as AffectedTiles, so it needs at
                // least as many entries.
                var popUpValue = gameResult.AffectedTileData[i];

                var targetPosition = visualsManager.Reference.GetTileVisuals(affectedTile).transform.position;
                // A tile holding a base shows its popup at the player position taken from that
                // tile instead of at the tile itself.
                if (affectedTile.Base != null)
                {
                    targetPosition = GetPlayerPositionFromTile(affectedTile);
                }
                ShowIconPopup(EffectIconPoolDataItem.Damage, targetPosition, popUpValue);
            }

            yield return new WaitForSeconds(finishDelay);
            onFinished();
        }
    }
}

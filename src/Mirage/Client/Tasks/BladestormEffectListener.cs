/*
 * Shows a bladestorm ability: one pooled effect at the world origin, then, after
 * effectToPopupTime, a damage popup for each affected tile, followed by a short wait before
 * onFinished. The coroutine starts even when no tile is affected; the loop and the final wait are
 * then skipped, and onFinished runs after effectToPopupTime.
 */
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class BladestormEffectListener : GenericEffectListener
    {
        public override bool ShowTrigger => true;

        [SerializeField]
        private float effectToPopupTime = 1;
        [SerializeField]
        private float popupToFinishTime = 0.1f;

        public override void OnResultActivated(Results.GenericAbilityEffectResult gameResult,
            System.Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }


        private IEnumerator ShowEffect(Results.GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            // The effect is spawned at Vector3.zero, not at any tile position.
            SpawnEffectAtPosition(Vector3.zero, VisualEffectsPoolDataItem.BladeStorm);

            yield return new WaitForSeconds(effectToPopupTime);

            for (var i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                var tile = gameResult.AffectedTiles[i];

                Vector3 position = visualsManager.Reference.GetTileVisuals(tile).transform.position;

                // For a tile holding a base, the popup goes to the enemy base position chosen from
                // that base controller's player type.
                if (tile.Base != null)
                {
                    position = abilityEffectsService.Reference.GetEnemyBasePosition(tile.Base.Controller.GetPlayerType());
                }

                // AffectedTileData is read with the same index as AffectedTiles, so the two arrays
                // must line up entry by entry.
                ShowIconPopup(EffectIconPoolDataItem.Damage, position, gameResult.AffectedTileData[i]);
            }

            // The extra wait applies only when at least one popup was shown.
            if (gameResult.AffectedTiles.Length > 0)
                yield return new WaitForSeconds(popupToFinishTime);

            onFinished();
        }
    }
}

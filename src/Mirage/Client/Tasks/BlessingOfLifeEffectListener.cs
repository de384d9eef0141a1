/*
 * Shows a healing ability. Each affected tile gets a blessing effect and a heal icon that displays
 * its amount and is then despawned. The per-tile promise chains run side by side and are joined
 * with Promise.All, and onFinished runs once all of them are done. A result with no tiles, or
 * whose amounts sum to zero, finishes at once.
 */
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using Promises;
using UnityEngine;
using EffectIcon = Pelsara.Mirage.Graphics.AbilityGraphics.EffectIcon;

namespace Pelsara.Mirage.Client.Tasks
{
    public class BlessingOfLifeEffectListener : GenericEffectListener
    {
        public override bool ShowTrigger => true;

        public override void OnResultActivated(Results.GenericAbilityEffectResult gameResult,
            System.Action onFinished)
        {
            // The amounts are summed only to decide whether anything is shown; for example, two
            // tiles with 0 each give a total of 0 and finish immediately.
            var totalAmount = 0;
            for (var i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                totalAmount += gameResult.AffectedTileData[i];
            }

            if (gameResult.AffectedTiles.Length <= 0 || totalAmount == 0)
            {
                onFinished();
                return;
            }

            ShowEffect(gameResult).Done(onFinished);
        }

        private IPromise ShowEffect(Results.GenericAbilityEffectResult gameResult)
        {
            List<IPromise> promises = new List<IPromise>();

            for (var i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                Vector3 targetPosition =
                    visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;

                // A base tile shows the heal at the acting player's own base position, taken from
                // gameResult.Player.
                if (gameResult.AffectedTiles[i].Base != null)
                {
                    targetPosition = abilityEffectsService.Reference.GetPlayerBasePosition(gameResult.Player.GetPlayerType());
                }

                // Declared inside the loop, so each closure below captures its own tile's amount.
                var damage = gameResult.AffectedTileData[i];

                // The icon is spawned right away at the target, but it shows its value only after
                // the blessing effect has finished.
                var healIcon = SimplePool.SpawnType(EffectIconPoolDataItem.Heal, targetPosition, Quaternion.identity)
                    .GetComponent<EffectIcon>();
                   

                // Each chain runs in order: blessing effect routine, then the icon showing its
                // value, then the icon despawning.
                promises.Add(Promise.Routine(ShowAffected(targetPosition))
                    .Then(() => healIcon.ShowValue(damage))
                    .Then(() => healIcon.Despawn()));
            }

            return Promise.All(promises);
        }

        private IEnumerator ShowAffected(Vector3 startPosition)
        {
            // The effect is raised 0.1 above the target, and ShowAffected ends when the effect's
            // start routine completes.
            var healAffected = SimplePool.SpawnType(VisualEffectsPoolDataItem.BlessingOfLife,
                startPosition + Vector3.up * 0.1f, Quaternion.identity);

            var abilityEffect = healAffected.GetComponent<PlayAbilityEffect>();

            var effectRoutine = Routine.Start(abilityEffect.TriggerStartEffectRoutine(0, 1.2f));

            yield return effectRoutine;
        }
    }
}

/*
 * Plays a timed sequence for a flooding ability. It spawns one gates effect at a fixed serialized
 * position, tints its ActivateOnPlayerType children for the acting player, waits, places an
 * affected effect on each affected tile, waits again, shows a damage popup per tile, and then
 * calls onFinished. The serialized delays set the pacing between these steps.
 */
using UnityEngine;

using Mirage = Pelsara.Mirage;

namespace Pelsara.Mirage.Client.Tasks
{
    public class FloodingGatesEffectListener : GenericEffectListener
    {
        /// <summary>
        /// A single world position used for every activation, independent of which tiles are
        /// affected.
        /// </summary>
        [SerializeField] Vector3 effectPosition = new Vector3(2.5f, 2.5f, 2.5f);
        [SerializeField] float effectToAreaTime = 0.5f;
        [SerializeField] float areaToDamageTime = 0.5f;
        [SerializeField] float damagePopupDelay = 0.1f;

        public override bool ShowTrigger { get { return true; } }

        public override void OnResultActivated(Results.GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            // Returns immediately. onFinished is called only at the end of the routine.
            Framework.Routines.Routine.Start(ShowEffect(gameResult, onFinished));
        }

        System.Collections.IEnumerator ShowEffect(Results.GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            Configs.Players.PlayerType playerType = gameResult.Player.GetPlayerType();

            var spawnedEffect = Pelsara.Pooling.SimplePool.SpawnType(Pooling.VisualEffectsPoolDataItem.FloodingGates, effectPosition, Quaternion.identity);

            PlayAbilityEffect playAbilityEffect = spawnedEffect.GetComponent<PlayAbilityEffect>();
            // Started as its own routine, so the sequence does not wait for it.
            Framework.Routines.Routine.Start(playAbilityEffect.TriggerStartEffectRoutine(0.3f, 0.5f));

            // Passing true includes inactive children, so hidden player-specific parts are
            // initialized too.
            var activateOnPlayerTypeObjectsChildren = spawnedEffect.GetComponentsInChildren<ActivateOnPlayerType>(true);
            for (int i = 0; i < activateOnPlayerTypeObjectsChildren.Length; i++)
            {
                activateOnPlayerTypeObjectsChildren[i].Initialize(playerType);
            }

            yield return new WaitForSeconds(effectToAreaTime);

            // Positions are cached so each damage popup appears exactly where that tile's affected
            // effect was spawned.
            Vector3[] tileWorldPositions = new Vector3[gameResult.AffectedTiles.Length];

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                tileWorldPositions[i] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                SpawnEffectAtPosition(tileWorldPositions[i], Pooling.VisualEffectsPoolDataItem.FloodingGatesAffected, 0.05f);
            }

            yield return new WaitForSeconds(areaToDamageTime);

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                // The raw AffectedTileData value is passed as is, without the sign flip used by
                // the bolt listener.
                ShowIconPopup(Pooling.EffectIconPoolDataItem.Damage, tileWorldPositions[i], gameResult.AffectedTileData[i]);
            }

            onFinished.Invoke();
        }
    }
}

/*
 * Shows mana gain as a run of bolts. If the source tile holds a building, its animation plays
 * first. Then GenericAmount staggered routines each spawn a gain effect near the source tile and,
 * after effectToBoltTime, fire a bolt toward the acting player's UI position. A pending mana slot
 * is added before each bolt, and the display value increases when that bolt finishes. onFinished
 * fires after the final wait, which can be before the last bolt lands.
 */
using System.Collections;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Mirage.UI.Windows.Gameplay;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericGainManaBoltEffectListener : GenericEffectListener
    {
	    /// <summary>
	    /// Offsets cycle, so with five effects the fourth and fifth reuse the first two offsets.
	    /// </summary>
	    Vector3[] offsets = new Vector3[]
        {
            Vector3.zero,
            new Vector3(0.2f, 0, 0.2f),
            new Vector3(-0.2f, 0, 0.2f),
        };

        [SerializeField] AudioContext manaSpellAudio;
        [SerializeField] AudioGroup manaGainReleaseAudio;
        [SerializeField] AudioContext manaGainTravelAudio;

        [SerializeField] float buildingAnimationToEffectTime = 0.5f;
        [SerializeField] float timeBetweenEffects = 0.3f;
        [SerializeField] float effectToBoltTime = 0.5f;
        [SerializeField] float boltDuration = 1f;
        [SerializeField] float lastBoltToFinish = 0.3f;

        Framework.Core.ServiceLocator.ServiceReference<IGrid> grid = new Framework.Core.ServiceLocator.ServiceReference<IGrid>();

		public override bool ShowTrigger { get { return true; } }
		
		public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
		{
			Routine.Start(ShowEffect(gameResult, onFinished));
		}

        IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            // The building animation and its wait apply only when the source tile holds a
            // building.
            if (gameResult.SourceTile.Building != null)
            {
                TriggerBuildingAbilityAnimation(gameResult.SourceTile);
                yield return new WaitForSeconds(buildingAnimationToEffectTime);
            }

            int currentOffset = 0;
            // currentOffset and i advance together, and the modulo keeps the offset index inside
            // the three-entry array.
            for (int i = 0; i < gameResult.GenericAmount; currentOffset++, i++)
            {
                Routine.Start(ShowEffectToBolt(gameResult, offsets[currentOffset % offsets.Length]));
                // With GenericAmount 3 and default fields, the waits are 0.3, 0.3 and then
                // lastBoltToFinish of 0.3. With 0 the loop is skipped and the listener finishes at
                // once.
                float waitTime = i != gameResult.GenericAmount - 1 ? timeBetweenEffects : lastBoltToFinish;
                yield return new WaitForSeconds(waitTime);
            }

            // Per-bolt routines may still be running when this is called.
            onFinished();
        }

        IEnumerator ShowEffectToBolt(GenericAbilityEffectResult gameResult, Vector3 offset)
        {
            PoolMember spawnedObject;
            Vector3 startPos = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
            Vector3 spawnPosition = startPos + offset;

            SpawnEffectAtPosition(out spawnedObject, spawnPosition, Pooling.VisualEffectsPoolDataItem.GenericGainManaEffect, 0.1f);

            yield return new WaitForSeconds(effectToBoltTime);

            // The bolt starts at the spawned effect's exposed PositionGetter transform, not at
            // spawnPosition.
            Vector3 boltStartPosition = spawnedObject.GetComponent<PositionGetter>().ExposedPosition.position;
            PlayerType playerType = gameResult.Player.GetPlayerType();
            Vector3 playerPosition = GetWorldPositionFromUI(playerType);

            // The local player's display is the default. The remote display is used only for
            // RemotePlayer.
            ManaDisplayController manaDisplayController = abilityEffectsService.Reference.LocalManaDisplayController;
            if (playerType == PlayerType.RemotePlayer)
            {
                manaDisplayController = abilityEffectsService.Reference.RemoteManaDisplayController;
            }

            // A pending slot is reserved before the bolt, and the OnFinishedEvent subscription
            // adds the real mana when the bolt completes.
            manaDisplayController.AddPendingMana();
            FireBolt(boltStartPosition, playerPosition, VisualEffectsPoolDataItem.GenericGainManaBolt, 0.5f, 0.1f, 0, boltDuration)
                .OnFinishedEvent += manaDisplayController.IncreaseManaValue;

            // The arrival effect is timed by boltDuration rather than by the bolt's own finished
            // event.
            Framework.Routines.Routine.WaitForSeconds(boltDuration, () =>
            {
                SpawnEffectAtPosition(playerPosition, Pooling.VisualEffectsPoolDataItem.GenericManaGain, 0.1f);
            });
        }
    }
}

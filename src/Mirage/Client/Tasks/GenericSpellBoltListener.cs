/*
 * Fires one spell bolt per affected tile, launching them 0.1 s apart, and runs onFinished only
 * after every bolt routine has ended. An OnPlay trigger starts the bolts at the acting player's
 * base; any other trigger starts them at the source tile. A target tile holding a base is
 * redirected to its controller's base position.
 */
using System;
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	/// <summary>
	/// Listens to an event and activates a Generic Ability Effect Result of the type 'Generic Spell Bolt'.
	/// </summary>
	public class GenericSpellBoltListener : GenericEffectListener
	{
		public override bool ShowTrigger => true;

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// With no affected tiles nothing is fired, so the callback runs at once.
			if (gameResult.AffectedTiles.Length <= 0)
			{
				onFinished.Invoke();
				return;
			}

			Routine.Start(FireBolt(gameResult, onFinished));
		}

		private IEnumerator FireBolt(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// One slot per target, filled as each bolt launches and awaited together at the end.
			Routine[] routines = new Routine[gameResult.AffectedTiles.Length];

			Vector3 startPosition = Vector3.zero;

			switch (gameResult.AbilityTriggerType)
			{
				// An OnPlay ability starts from the acting player's base.
				case AbilityTriggerType.OnPlay:
					startPosition = abilityEffectsService.Reference.GetPlayerBasePosition(gameResult.Player.GetPlayerType());
					break;
				// Every other trigger type starts from the source tile's visual position.
				default:
					startPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
					break;
			}

			for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
			{
				Vector3 targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;

				if (gameResult.AffectedTiles[i].Base != null)
				{
					PlayerType type = gameResult.AffectedTiles[i].Base.Controller.GetPlayerType();
					targetPosition = abilityEffectsService.Reference.GetPlayerBasePosition(type);
				}

				// The bolt object spawns 0.5 units above the start, while its routine still
				// receives the unraised start and target positions.
				Vector3 boltStartPosition = startPosition + Vector3.up * 0.5f;
				PlayBoltEffect boltEffect = SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericSpellBolt, boltStartPosition,
					Quaternion.identity).GetComponent<PlayBoltEffect>();
				routines[i] = Routine.Start(boltEffect.TriggerStartEffectRoutine(startPosition, targetPosition, 0.3f, 0.5f, 2f));

				// Staggers launches: with three targets the last bolt leaves 0.2 s after the
				// first, and the loop exits 0.3 s after the first launch.
				yield return new WaitForSeconds(0.1f);
			}

			// Finishing waits for all bolts, not just the last one launched.
			yield return new WaitForRoutines(routines);
			onFinished.Invoke();
		}
	}
}

/*
 * Shows a generic heal-command result as one promise chain per affected tile, all running in
 * parallel. Each chain plays the heal-command shape, then a command-affected effect, then a
 * heal-affected effect. It then shows the tile's value on a heal icon and despawns the icon.
 * Promise.All joins the chains and Done runs onFinished once all have settled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using Promises;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	/// <summary>
	/// Listens to an event and activates a Generic Ability Effect Result of the type 'Generic Heal Command'.
	/// </summary>
	public class GenericShapeHealCommandListener : GenericEffectListener
	{
		public override bool ShowTrigger => true;

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// With no affected tiles there is nothing to play, so the callback runs at once.
			if (gameResult.AffectedTiles.Length <= 0)
			{
				onFinished.Invoke();
				return;
			}

			ShapeAndHeal(gameResult).Done(onFinished);
		}

		private IPromise ShapeAndHeal(GenericAbilityEffectResult gameResult)
		{
			List<IPromise> routines = new List<IPromise>();

			for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
			{
				Vector3 targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;

				// A tile holding a base is drawn at the base of gameResult.Player, the acting
				// player, not at the base's controller.
				if (gameResult.AffectedTiles[i].Base != null)
				{
					targetPosition = abilityEffectsService.Reference.GetPlayerBasePosition(gameResult.Player.GetPlayerType());
				}

				// Despite its name, this holds the heal amount for tile i, taken from
				// AffectedTileData in step with AffectedTiles.
				int damage = gameResult.AffectedTileData[i];
				EffectIcon healIcon = SimplePool.SpawnType(EffectIconPoolDataItem.Heal,
					targetPosition, Quaternion.identity).GetComponent<EffectIcon>();

				// Each step starts only after the previous one completes. The captured locals are
				// declared per iteration, so every chain uses its own tile's position, icon and
				// amount.
				routines.Add(Promise.Routine(ShowShape(targetPosition))
					.Then(() => Promise.Routine(ShowCommanded(targetPosition)))
					.Then(() => Promise.Routine(ShowHealed(targetPosition)))
					.Then(() => healIcon.ShowValue(damage))
					.Then(() => healIcon.Despawn()));
			}

			return Promise.All(routines);
		}

		private IEnumerator ShowShape(Vector3 position)
		{
			PoolMember shapeEffect = SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericHealCommandShape, position, Quaternion.identity);
			PlayAbilityEffect abilityEffect = shapeEffect.GetComponent<PlayAbilityEffect>();
			Routine effectRoutine = Routine.Start(abilityEffect.TriggerStartEffectRoutine(0, 1));
			yield return effectRoutine;
		}

		private IEnumerator ShowCommanded(Vector3 startPosition)
		{
			// Both effect steps spawn 0.1 units above the target; the command effect uses 0.3 as
			// its second trigger argument, while the heal one uses 1.
			PoolMember healAffected = SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericCommandAffected, startPosition + Vector3.up * 0.1f, Quaternion.identity);
			PlayAbilityEffect abilityEffect = healAffected.GetComponent<PlayAbilityEffect>();
			Routine effectRoutine = Routine.Start(abilityEffect.TriggerStartEffectRoutine(0, 0.3f));
			yield return effectRoutine;
		}

		private IEnumerator ShowHealed(Vector3 startPosition)
		{
			PoolMember healAffected = SimplePool.SpawnType(VisualEffectsPoolDataItem.HealEffectAffected, startPosition + Vector3.up * 0.1f, Quaternion.identity);
			PlayAbilityEffect abilityEffect = healAffected.GetComponent<PlayAbilityEffect>();
			Routine effectRoutine = Routine.Start(abilityEffect.TriggerStartEffectRoutine(0, 1));
			yield return effectRoutine;
		}
	}
}

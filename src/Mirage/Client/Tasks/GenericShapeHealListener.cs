/*
 * Shows a generic heal result as one promise chain per affected tile, all running in parallel.
 * Each chain plays the heal shape, then a heal-affected effect, then shows the tile's amount on a
 * heal icon and despawns it. Promise.All joins the chains, and Done runs onFinished once every
 * tile's chain has settled.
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
	/// Listens to an event and activates a Generic Ability Effect Result of the type 'Generic Heal'.
	/// </summary>
	public class GenericShapeHealListener : GenericEffectListener
	{
		public override bool ShowTrigger => true;

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// With no affected tiles there is nothing to show, so the callback runs at once.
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

				// A tile holding a base redirects the visuals to the acting player's base
				// position, read from gameResult.Player.
				if (gameResult.AffectedTiles[i].Base != null)
				{
					targetPosition = abilityEffectsService.Reference.GetPlayerBasePosition(gameResult.Player.GetPlayerType());
				}

				// Entry i of AffectedTileData is the heal amount for tile i, even though the local
				// is named damage.
				int damage = gameResult.AffectedTileData[i];
				EffectIcon healIcon = SimplePool.SpawnType(EffectIconPoolDataItem.Heal,
					targetPosition, Quaternion.identity).GetComponent<EffectIcon>();

				// Steps run strictly in order for this tile. Loop-body locals keep each closure
				// bound to its own position, icon and amount.
				routines.Add(Promise.Routine(ShowShape(targetPosition))
					.Then(() => Promise.Routine(ShowAffected(targetPosition)))
					.Then(() => healIcon.ShowValue(damage))
					.Then(() => healIcon.Despawn()));
			}

			return Promise.All(routines);
		}

		private IEnumerator ShowShape(Vector3 position)
		{
			PoolMember shapeEffect = SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericHealShape, position, Quaternion.identity);
			PlayAbilityEffect abilityEffect = shapeEffect.GetComponent<PlayAbilityEffect>();
			Routine effectRoutine = Routine.Start(abilityEffect.TriggerStartEffectRoutine(0, 1));
			yield return effectRoutine;
		}

		private IEnumerator ShowAffected(Vector3 startPosition)
		{
			// The heal effect spawns 0.1 units above the target to sit just over the surface.
			PoolMember healAffected = SimplePool.SpawnType(VisualEffectsPoolDataItem.HealEffectAffected, startPosition + Vector3.up * 0.1f, Quaternion.identity);
			PlayAbilityEffect abilityEffect = healAffected.GetComponent<PlayAbilityEffect>();
			Routine effectRoutine = Routine.Start(abilityEffect.TriggerStartEffectRoutine(0, 1));
			yield return effectRoutine;
		}
	}
}

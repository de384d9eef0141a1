/*
 * Shows a generic damage result as one promise chain per affected tile, all running in parallel.
 * Each chain plays a damage shape, shakes any building on the tile, plays a damage-affected
 * effect, then shows the tile's value on a damage icon and despawns it. Promise.All joins the
 * chains and Done attaches onFinished, so the callback waits for every tile. A tile holding a base
 * is drawn at its base controller's base position instead of the tile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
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
	/// Listens to an event and activates a Generic Ability Effect Result of the type 'Generic Damage'.
	/// </summary>
	public class GenericShapeDamageListener : GenericEffectListener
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

			ShapeAndDamage(gameResult).Done(onFinished);
		}

		private IPromise ShapeAndDamage(GenericAbilityEffectResult gameResult)
		{
			List<IPromise> routines = new List<IPromise>();

			for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
			{
				Vector3 targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;

				// A tile holding a base draws at its controller's base position rather than at the
				// tile itself.
				if (gameResult.AffectedTiles[i].Base != null)
				{
					targetPosition = abilityEffectsService.Reference.GetPlayerBasePosition(gameResult.AffectedTiles[i].Base.Controller.GetPlayerType());
				}

				// AffectedTileData lines up with AffectedTiles, so entry i is the damage shown for
				// tile i.
				int damage = gameResult.AffectedTileData[i];
				// The icon is spawned before its chain starts and stays until the final Despawn
				// step of that chain.
				EffectIcon healIcon = SimplePool.SpawnType(EffectIconPoolDataItem.Damage,
					targetPosition, Quaternion.identity).GetComponent<EffectIcon>();

				// Every value the lambdas use is a local declared inside the loop body, so each
				// closure keeps its own tile, position, icon and damage. A for-loop counter is one
				// shared variable, so a captured i would read its last value.
				Tile affectedTile = gameResult.AffectedTiles[i];
				routines.Add(Promise.Routine(ShowShape(targetPosition))
					.Then(() => BuildingShake(affectedTile))
					.Then(() => Promise.Routine(ShowAffected(targetPosition)))
					.Then(() => healIcon.ShowValue(damage))
					.Then(() => healIcon.Despawn()));
			}

			return Promise.All(routines);
		}

		private IPromise BuildingShake(Tile tile)
		{
			// The shake is started but not awaited; the promise resolves at once, so the chain
			// moves on while the building animates for 0.5 s.
			Building building = tile.Building;
			if (building != null)
			{
				visualsManager.Reference.GetBuildingVisuals(building).BuildingObject.AttackForDuration(0.5f);
			}

			return Promise.Resolved();
		}

		private IEnumerator ShowShape(Vector3 position)
		{
			PoolMember shapeEffect = SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericDamageShape, position, Quaternion.identity);
			PlayAbilityEffect abilityEffect = shapeEffect.GetComponent<PlayAbilityEffect>();
			// Yielding the started routine ties the end of this coroutine, and so of the wrapping
			// promise, to the effect routine.
			Routine effectRoutine = Routine.Start(abilityEffect.TriggerStartEffectRoutine(0, 1));
			yield return effectRoutine;
		}

		private IEnumerator ShowAffected(Vector3 startPosition)
		{
			// The affected effect spawns 0.1 units above the target so it sits slightly over the
			// surface.
			PoolMember healAffected = SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericDamageAffected, startPosition + Vector3.up * 0.1f, Quaternion.identity);
			PlayAbilityEffect abilityEffect = healAffected.GetComponent<PlayAbilityEffect>();
			Routine effectRoutine = Routine.Start(abilityEffect.TriggerStartEffectRoutine(0, 0.3f));
			yield return effectRoutine;
		}
	}
}

/*
 * Animates a push, pull or move ability with optional damage. OnResultActivated completes at once
 * only when push, pull, move and damage data are all missing or empty. ShowEffect works out where
 * each moved object ends up and starts a push graphic per pair lasting pushEffectDuration per tile
 * of distance. It then waits, spawns a hit effect and damage popup on each damaged object, and
 * finally calls onFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	public class PushPullDamageAbilityEffectListener : GenericEffectListener {

		[SerializeField] private float pushToEffectTime;
		[SerializeField] private float pushEffectDuration = 1.0f;
		[SerializeField] private float effectToPopupTime = .3f;
		[SerializeField] private float popupToFinishTime = .2f;

		public PushPullDamageAbilityEffectListener() {}
		public override bool ShowTrigger => true;

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished) {
			IAbilityEffectData pushEffectData = gameResult[AbilityEffectType.Push];
			IAbilityEffectData pullEffectData = gameResult[AbilityEffectType.Pull];
			IAbilityEffectData moveEffectData = gameResult[AbilityEffectType.Move];
			IAbilityEffectData damageEffectData = gameResult[AbilityEffectType.Damage];
			if (pushEffectData == null || pushEffectData.AffectedTiles.IsEmpty()) {
				if (pullEffectData == null || pullEffectData.AffectedTiles.IsEmpty()) {
					if (moveEffectData == null || moveEffectData.AffectedTiles.IsEmpty()) {
						if (damageEffectData == null || damageEffectData.AffectedTiles.IsEmpty()) {
							onFinished();
							return;
						}
					}
				}
			}
			Routine.Start(ShowEffect(gameResult, onFinished));
		}

		IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished) {
			IAbilityEffectData damageEffectData = gameResult[AbilityEffectType.Damage];
			List<IAbilityEffectData> anyEffectData = new List<IAbilityEffectData>();
			anyEffectData.Add(gameResult[AbilityEffectType.Push]);
			anyEffectData.Add(gameResult[AbilityEffectType.Pull]);
			anyEffectData.Add(gameResult[AbilityEffectType.Move]);
			// Push wins over pull, and pull over move; the result is null if all three are null,
			// which happens when only damage is present.
			IAbilityEffectData moveEffectData = anyEffectData.FirstOrDefault(d => d != null);

			Dictionary<Tile, Tile> originTilesToTargetTiles = new Dictionary<Tile, Tile>();

			// When moveEffectData is null no case matches and the map stays empty, so only the
			// damage part runs.
			switch (moveEffectData?.EffectType) {
				case AbilityEffectType.Push:
				case AbilityEffectType.Pull:
					// Push and pull destinations are simulated here: availableTiles starts as
					// every empty tile and is updated as each object slides, so a later object
					// stops behind an earlier one.
					List<Tile> availableTiles = ClientModel<Tile>.GetAll().Where(t => t.TileObject == null).ToList();
					for (int iTile = 0; iTile < moveEffectData.AffectedTiles.Count; iTile++) {
						Tile originTile = moveEffectData.AffectedTiles[iTile];
						// On play the player's direction is used; otherwise the direction runs
						// from the first source tile to the origin tile, normalized, and a pull
						// reverses it.
						IntVector2 direction = gameResult.AbilityTriggerType == AbilityTriggerType.OnPlay ? gameResult.Player.Direction : (originTile.Coordinates - moveEffectData.FirstSourceTile.Coordinates).Normalized;
						if (moveEffectData.EffectType == AbilityEffectType.Pull) {
							direction *= -1;
						}
						Tile lastTile = originTile;
						Tile nextTile;
						// The object slides one tile at a time while the next tile is free,
						// freeing the tile it leaves and taking the one it enters. Example: pushed
						// east from (2,2) with (3,2) and (4,2) free and (5,2) taken, it ends at
						// (4,2). The continue jumps to the loop condition, which then ends the
						// loop.
						do {
							IntVector2 nextCoor = lastTile.Coordinates + direction;
							nextTile = availableTiles.FirstOrDefault(t => t.Coordinates == nextCoor);
							if (nextTile == null) {
								continue;
							}
							availableTiles.Add(lastTile);
							availableTiles.Remove(nextTile);
							lastTile = nextTile;
						}
						while (nextTile != null);
						// Objects that could not move get no entry and therefore no animation.
						if (lastTile != originTile) {
							originTilesToTargetTiles[originTile] = lastTile;
						}
					}
					break;
				case AbilityEffectType.Move:
					// Move data holds tiles in pairs, the origin at an even index and its
					// destination at the next one.
					for (int i = 0; i < moveEffectData.AffectedTiles.Count; i += 2) {
						Tile originTile = moveEffectData.AffectedTiles[i];
						Tile destinationTile = moveEffectData.AffectedTiles[i + 1];
						originTilesToTargetTiles[originTile] = destinationTile;
					}
					break;
			}
			int maxDistance = 0;
			List<Routine> routineList = new List<Routine>();
			foreach (Tile tile in originTilesToTargetTiles.Keys) {
				Tile originTile = tile;
				Tile destinationTile = originTilesToTargetTiles[tile];
				// Manhattan distance, e.g. (1,1) to (3,2) is 3, giving a push graphic lasting 3 ×
				// pushEffectDuration.
				int distance = Math.Abs(destinationTile.Coordinates.y - originTile.Coordinates.y) + Math.Abs(destinationTile.Coordinates.x - originTile.Coordinates.x);
				maxDistance = maxDistance >= distance ? maxDistance : distance;
				routineList.Add(PushEffect(originTile, destinationTile, VisualEffectsPoolDataItem.PushGraphics, pushEffectDuration * distance, pushEffectDuration * distance));
			}

			if (routineList.Count > 0) {
				// Waits pushToEffectTime plus one duration less than the longest push, e.g.
				// maxDistance 3 with a 1 second duration waits pushToEffectTime + 2 seconds.
				yield return new WaitForSeconds(pushToEffectTime + (pushEffectDuration * (maxDistance - 1)));
			}

			// This wait also runs when nothing moved.
			yield return new WaitForSeconds(effectToPopupTime);

			if (damageEffectData == null) {
				onFinished();
				yield break;
			}

			for (int iTile = 0; iTile < damageEffectData.AffectedTiles.Count; iTile++) {
				// An object that is neither a Unit nor a Hero keeps the default position at the
				// world origin.
				Vector3 worldPosition = default(Vector3);
				TileObject tileObject = damageEffectData.AffectedTiles[iTile].TileObject;
				if (tileObject is Unit) {
					worldPosition = visualsManager.Reference.GetUnitVisuals(tileObject as Unit).WorldPosition;
				}
				if (tileObject is Hero) {
					worldPosition = visualsManager.Reference.GetHeroVisuals(tileObject as Hero).WorldPosition;
				}
				
				SpawnEffectAtPosition(worldPosition, VisualEffectsPoolDataItem.PushDamageHit, 0.1f);
				// The damage amount is read with the same index as the tile.
				ShowIconPopup(EffectIconPoolDataItem.Damage, worldPosition, damageEffectData.GetAmount(iTile));
			}

			yield return new WaitForSeconds(popupToFinishTime);

			onFinished();
		}

		Routine SpawnOutofBoundsEffect(Vector3 position, Vector3 lookAtPosition) {
			var effect = SimplePool.SpawnType<VisualEffectsPoolDataItem>(VisualEffectsPoolDataItem.PushGraphics, position + (Vector3.up * 0.1f), Quaternion.identity);
			effect.transform.LookAt(new Vector3(lookAtPosition.x, effect.transform.position.y, lookAtPosition.z));
			effect.transform.position = lookAtPosition;
			return Routine.Start(effect.GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(0, pushEffectDuration));
		}
	}
}

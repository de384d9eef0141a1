/*
 * Shows healing as bolts fired from the result's start position at the affected tiles in random
 * order, one bolt per point healed. A tile with a base is targeted at the player position instead
 * of the tile. Bolts start timeBetweenBolts apart; each flies for boltDuration, spawns a heal
 * effect, then after effectToPopupTime shows a heal popup of 1. After the last bolt ShowEffect
 * waits for its popup plus popupToFinishTime before calling onFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	public class RandomBoltHealListener : GenericEffectListener {

		[SerializeField] private float boltDuration = 1.0f;
		[SerializeField] private float timeBetweenBolts = .2f;
		[SerializeField] private float effectToPopupTime = .3f;
		[SerializeField] private float popupToFinishTime = .5f;

		public RandomBoltHealListener() {}
		public override bool ShowTrigger => true;

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished) {
			if (gameResult.AffectedTiles.Length <= 0) {
				onFinished();
				return;
			}
			Routine.Start(ShowEffect(gameResult, onFinished));
		}

		IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished) {
			Vector3 startPosition = GetStartPosition(gameResult);

			List<Vector3> positions = new List<Vector3>();
			for (int iTile = 0; iTile < gameResult.AffectedTiles.Length; iTile++) {
				Vector3 position = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[iTile]).transform.position;
				if (gameResult.AffectedTiles[iTile].Base != null) {
					position = GetPlayerPositionFromTile(gameResult.AffectedTiles[iTile]);
				}
				int totalHealOnTile = gameResult.AffectedTileData[iTile];
				// Healing of 3 on a tile adds that position three times, one bolt per point.
				for (int boltIndex = 0; boltIndex < totalHealOnTile; boltIndex++) {
					positions.Add(position);
				}
			}

			// Shuffled so that bolts aimed at different tiles are interleaved.
			positions.Shuffle();
			for (int i = 0; i < positions.Count; i++) {
				Vector3 pos = positions[i];
				// A repeated target is moved 0.1 to 0.3 units in a random horizontal direction so
				// consecutive bolts do not overlap exactly.
				if (i > 0 && positions[i - 1] == pos) {
					Vector3 randomSpread = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f));
					pos += UnityEngine.Random.Range(0.1f, 0.3f) * randomSpread.normalized;
				}
				Routine.Start(FireBoltRoutine(startPosition, pos));
				// The last bolt waits boltDuration plus effectToPopupTime so its popup has shown
				// before the final wait.
				if (i == positions.Count - 1) {
					yield return new WaitForSeconds(boltDuration + effectToPopupTime);
				} else {
					yield return new WaitForSeconds(timeBetweenBolts);
				}
			}

			yield return new WaitForSeconds(popupToFinishTime);

			onFinished();
		}

		IEnumerator FireBoltRoutine(Vector3 startPosition, Vector3 endPosition) {
			FireBolt(startPosition, endPosition, VisualEffectsPoolDataItem.HealEffectProjectile, 0.5f, 0.1f, 0, boltDuration);
			yield return new WaitForSeconds(boltDuration);
			SpawnEffectAtPosition(endPosition, VisualEffectsPoolDataItem.HealEffectAffected, 0.1f);
			yield return new WaitForSeconds(effectToPopupTime);
			// Each bolt carries one point, so the popups add up to the tile's total.
			ShowIconPopup(EffectIconPoolDataItem.Heal, endPosition, 1);
		}
	}
}

/*
 * Shows damage as bolts fired from the result's start position at the affected tiles in random
 * order. Each tile gets one bolt per damagePerBolt of its total damage, aimed at the player
 * position when the tile has a base. Bolts start timeBetweenBolts apart; each FireBoltRoutine
 * flies for boltDuration, spawns a hit effect, then after effectToPopupTime shows a popup with
 * damagePerBolt. After the last bolt ShowEffect waits for its popup plus popupToFinishTime before
 * calling onFinished.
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
	public class RandomBoltDamageListener : GenericEffectListener {

		[SerializeField] private float boltDuration = 1.0f;
		[SerializeField] private float timeBetweenBolts = .2f;
		[SerializeField] private float effectToPopupTime = .3f;
		[SerializeField] private float popupToFinishTime = .5f;

		public RandomBoltDamageListener() {}
		public override bool ShowTrigger => true;

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished) {
			if (gameResult.AffectedTiles.Length <= 0) {
				onFinished();
				return;
			}
			Routine.Start(ShowEffect(gameResult, onFinished));
		}

		IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished) {
			int damagePerBolt = gameResult.GenericAmount;
			Vector3 startPosition = GetStartPosition(gameResult);

			List<Vector3> positions = new List<Vector3>();
			for (int iTile = 0; iTile < gameResult.AffectedTiles.Length; iTile++) {
				Vector3 position = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[iTile]).transform.position;
				if (gameResult.AffectedTiles[iTile].Base != null) {
					position = GetPlayerPositionFromTile(gameResult.AffectedTiles[iTile]);
				}
				int totalDamageOnTile = gameResult.AffectedTileData[iTile];
				// Integer division: at 5 per bolt, 12 damage gives 2 bolts and the remaining 2 is
				// not shown.
				int boltCount = totalDamageOnTile / damagePerBolt;
				for (int boltIndex = 0; boltIndex < boltCount; boltIndex++) {
					positions.Add(position);
				}
			}

			// Shuffled so that bolts aimed at different tiles are interleaved.
			positions.Shuffle();
			for (int i = 0; i < positions.Count; i++) {
				Vector3 pos = positions[i];
				// A bolt aimed at the same spot as the one before it is moved 0.1 to 0.3 units in
				// a random horizontal direction; the comparison uses the previous unshifted
				// position.
				if (i > 0 && positions[i - 1] == pos) {
					Vector3 randomSpread = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f));
					pos += UnityEngine.Random.Range(0.1f, 0.3f) * randomSpread.normalized;
				}
				Routine.Start(FireBoltRoutine(startPosition, pos, damagePerBolt));
				// With the defaults and 3 bolts, bolts start at 0, 0.2 and 0.4 s, the last popup
				// shows at 1.7 s, and onFinished runs at 2.2 s.
				if (i == positions.Count - 1) {
					yield return new WaitForSeconds(boltDuration + effectToPopupTime);
				} else {
					yield return new WaitForSeconds(timeBetweenBolts);
				}
			}

			yield return new WaitForSeconds(popupToFinishTime);

			onFinished();
		}

		IEnumerator FireBoltRoutine(Vector3 startPosition, Vector3 endPosition, int damagePerBolt) {
			FireBolt(startPosition, endPosition, VisualEffectsPoolDataItem.GenericDamageBolt, 0.5f, 0.1f, 0, boltDuration);

			yield return new WaitForSeconds(boltDuration);

			SpawnEffectAtPosition(endPosition, VisualEffectsPoolDataItem.GenericDamageAffected, 0.1f);

			yield return new WaitForSeconds(effectToPopupTime);

			ShowIconPopup(EffectIconPoolDataItem.Damage, endPosition, damagePerBolt);
		}
	}
}

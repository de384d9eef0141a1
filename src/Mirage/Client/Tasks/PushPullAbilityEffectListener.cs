/*
 * Plays a push graphic for each pushed object in an ability result and reports completion once the
 * animation time has passed. OnResultActivated finishes at once when neither the push nor the move
 * data has affected tiles. Otherwise ShowEffect pairs each source tile with the affected tile at
 * the same index, skips empty tiles and objects already handled, and waits pushEffectDuration plus
 * pushToEffectTime if any push graphic was started.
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
	public class PushPullAbilityEffectListener : GenericEffectListener {

		[SerializeField] private float pushToEffectTime;
		[SerializeField] private float pushEffectDuration = 1.0f;

		public PushPullAbilityEffectListener() {}
		public override bool ShowTrigger => true;

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished) {
			IAbilityEffectData pushEffectData = gameResult[AbilityEffectType.Push];
			IAbilityEffectData moveEffectData = gameResult[AbilityEffectType.Move];
			if ((pushEffectData == null || pushEffectData.AffectedTiles.IsEmpty()) && (moveEffectData == null || moveEffectData.AffectedTiles.IsEmpty())) {
				onFinished();
				return;
			}
			Routine.Start(ShowEffect(gameResult, onFinished));
		}

		IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished) {
			List<TileObject> pushedList = new List<TileObject>();
			// For triggers other than OnPlay the pair at index 0 is skipped.
			int startIndex = gameResult.AbilityTriggerType == AbilityTriggerType.OnPlay ? 0 : 1;
			List<Routine> routineList = new List<Routine>();
			// The loop runs over SourceTiles and indexes AffectedTiles with the same index, so the
			// two arrays are read as parallel.
			for (int iTile = startIndex; iTile < gameResult.SourceTiles.Length; iTile++) {
				// pushedList keeps an object that appears at several indexes from being shown
				// pushed more than once.
				if (gameResult.AffectedTiles[iTile].TileObject != null && !pushedList.Contains(gameResult.AffectedTiles[iTile].TileObject)) {
					routineList.Add(PushEffect(gameResult.SourceTiles[iTile], gameResult.AffectedTiles[iTile], VisualEffectsPoolDataItem.PushGraphics, pushEffectDuration, pushEffectDuration));
					pushedList.Add(gameResult.AffectedTiles[iTile].TileObject);
				}
			}
			if (routineList.Count > 0) {
				yield return new WaitForSeconds(pushEffectDuration + pushToEffectTime);
			}
			onFinished();
		}

		/// <summary>
		/// Spawns the push graphic slightly above position, faces it horizontally toward
		/// lookAtPosition with its own height kept, then moves it to lookAtPosition and starts its
		/// effect routine.
		/// </summary>
		Routine SpawnOutofBoundsEffect(Vector3 position, Vector3 lookAtPosition) {
			var effect = SimplePool.SpawnType<VisualEffectsPoolDataItem>(VisualEffectsPoolDataItem.PushGraphics, position + (Vector3.up * 0.1f), Quaternion.identity);
			effect.transform.LookAt(new Vector3(lookAtPosition.x, effect.transform.position.y, lookAtPosition.z));
			effect.transform.position = lookAtPosition;
			return Routine.Start(effect.GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(0, pushEffectDuration));
		}
	}
}

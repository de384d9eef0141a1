/*
 * Plays a heal that arcs projectiles from the effect's start point to every affected tile. It
 * waits for all of them to land, spawns a heal impact on each target, and then shows heal popups.
 * Each phase is separated by serialized delays, and the last one ends by calling onFinished.
 */
using System;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Pooling;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Client.Results;

namespace Pelsara.Mirage.Client.Tasks
{
	public class GenericHealBoltEffectListener : GenericEffectListener
	{
		[SerializeField]
		private float boltMinDuration = 0.5f;
		[SerializeField]
		private float boltSpeed = 1f;
		[SerializeField]
		private float boltHeight = 0.6f;
		[SerializeField]
		private float effectToPopupTime = 0.3f;
		[SerializeField]
		private float popUpToFinishTime = 0.2f;

		public override bool ShowTrigger {
			get {
				return true;
			}
		}

		/// <summary>
		/// The heal amounts are summed, and the visuals are skipped when there are no tiles or the
		/// total is zero. Data of {2, -2} sums to 0 and is skipped, even though each entry is
		/// nonzero.
		/// </summary>
		public override void OnResultActivated (GenericAbilityEffectResult gameResult, Action onFinished)
		{
			var totalHeal = 0;
			for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
			{
				totalHeal += gameResult.AffectedTileData[i];
			}
			if (gameResult.AffectedTiles.Length <= 0 || totalHeal == 0)
			{
				onFinished();
				return;
			}
			Routine.Start(ShowEffect(gameResult, onFinished));
		}

		private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			var startPosition = this.GetStartPosition(gameResult);
			var targetPositions = this.GetTargetPositions(gameResult);
			// useRelativeHeight scales boltHeight by each distance. useSpeed gives every bolt the
			// same average speed-based duration.
			var boltRoutines = this.FireBolts(
			startPosition,
			targetPositions,
			VisualEffectsPoolDataItem.HealEffectProjectile,
			startVerticalOffset: 0.5f,
			targetVerticalOffset: 0.1f,
			height: boltHeight,
			useSpeed: true,
			speed: boltSpeed,
			minDuration: boltMinDuration,
			useRelativeHeight: true

		);
			// Impacts spawn only after every bolt has finished.
			yield return new WaitForRoutines(boltRoutines);

			for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
			{
				this.SpawnEffectAtPosition(
					targetPositions[i],
					VisualEffectsPoolDataItem.HealEffectAffected,
					verticalOffset: 0.1f
				);
			}

			yield return new WaitForSeconds(effectToPopupTime);

			for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
			{
				var amount = gameResult.AffectedTileData[i];
				// A tile with a zero amount gets no popup, because ShowIconPopup returns early for
				// it.
				this.ShowIconPopup(EffectIconPoolDataItem.Heal, targetPositions[i], amount);
			}

			yield return new WaitForSeconds(popUpToFinishTime);

			onFinished.Invoke();
		}
	}
}

/*
 * Shows a drain: chains run from each affected tile other than the source to the effect's start
 * point. After a fixed delay, the source tile gets a heal impact and every other tile a damage
 * impact, each with its own serialized delay. A further delay leads to the number popups: heal for
 * the source tile and damage for the rest, all read from AffectedTileData. onFinished is called
 * last. The three delays with no initializer are zero unless they are set in the inspector.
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
	public class GenericHealDamageLinkListener : GenericEffectListener
	{
		[SerializeField]
		private float chainsDuration = 1f;
		[SerializeField]
		private float chainsToAffectedTime;
		[SerializeField]
		private float healEffectDelay;
		[SerializeField]
		private float damageEffectDelay;
		[SerializeField]
		private float affectedToPopupTime = 0.3f;
		[SerializeField]
		private float popupToFinishTime = 0.1f;

		public override bool ShowTrigger {
			get {
				return true;
			}
		}

		public override void OnResultActivated (GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// An empty result finishes at once. Unlike the heal bolt, non-empty data with zero
			// amounts still plays.
			if (gameResult.AffectedTiles.Length <= 0)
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
			// Entries for the source tile stay null, since no chain is drawn to itself.
			var chainsRoutines = new Routine[gameResult.AffectedTiles.Length];
			for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
			{
				if(gameResult.AffectedTiles[i] == gameResult.SourceTile)
				{
					continue;
				}
				// The affected tile is passed as the start point, so each chain runs from the
				// target back toward the source.
				chainsRoutines[i] = this.SpawnChains(
					targetPositions[i],
					startPosition,
					VisualEffectsPoolDataItem.GenericDrainChains,
					startVerticalOffset: 0.2f,
					targetVerticalOffset: 0.2f,
					duration: chainsDuration
				);
			}

			// The next phase is timed by chainsToAffectedTime, not by the chain routines
			// finishing.
			yield return new WaitForSeconds(chainsToAffectedTime);

			for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
			{
				if(gameResult.AffectedTiles[i] == gameResult.SourceTile)
				{
					this.SpawnEffectAtPosition(
					targetPositions[i],
					VisualEffectsPoolDataItem.HealEffectAffected,
					verticalOffset: 0.1f,
					delay: healEffectDelay);					
				}
				else {
					this.SpawnEffectAtPosition(
						targetPositions[i],
						VisualEffectsPoolDataItem.GenericDamageAffected,
						verticalOffset: 0.1f,
						delay: damageEffectDelay);						
				}
			}

			yield return new WaitForSeconds(affectedToPopupTime);

			for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
			{
				// Damage icons negate positive amounts, so the same data value shows as a loss on
				// targets and as a gain on the source tile.
				var hitType = EffectIconPoolDataItem.Damage;
				if(gameResult.AffectedTiles[i] == gameResult.SourceTile)
				{
					hitType = EffectIconPoolDataItem.Heal;
				}
				this.ShowIconPopup(hitType, targetPositions[i], gameResult.AffectedTileData[i]);
			}

			yield return new WaitForSeconds(popupToFinishTime);

			onFinished.Invoke();
		}
	}
}

/*
 * Plays a timed heal-link sequence for a generic ability result. Chains go from one start point to
 * every affected tile, heal impact effects then land on all targets, and heal icon popups show
 * each tile's value. The caller's callback runs only after the last wait. The three waits come
 * from serialized timings, so the sequence lasts startToImpactTime + impactToPopupTime +
 * popupToFinishTime, which is 0.5 + 0.3 + 0.2 = 1.0 s with the defaults.
 */
using System;
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	/// <summary>
	/// Listens to an event and activates a Generic Ability Effect Result of the type 'Heal Link'.
	/// </summary>
	public class GenericHealLinkListener : GenericEffectListener
	{
		/// <summary>
		/// Lifetime handed to every chain. It is separate from the waits below, so with the
		/// defaults (1.5 s) the chains outlast the 1.0 s sequence.
		/// </summary>
		[SerializeField]
		private float chainsDuration = 1.5f;
		[SerializeField]
		private float startToImpactTime = 0.5f;
		[SerializeField]
		private float impactToPopupTime = 0.3f;
		[SerializeField]
		private float popupToFinishTime = 0.2f;

		public override bool ShowTrigger => true;

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// With no target or no source there is nothing to link. The callback still runs at
			// once, so whoever waits on this result is not left hanging.
			if (gameResult.AffectedTiles.Length <= 0 || gameResult.SourceTile == null)
			{
				onFinished.Invoke();
				return;
			}

			Routine.Start(ShowEffect(gameResult, onFinished));
		}

		private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			Vector3 startPosition = GetStartPosition(gameResult);
			// Target positions are cached here so the impact and popup passes reuse them without
			// looking up tile visuals again.
			var targetPositions = new Vector3[gameResult.AffectedTiles.Length];
			for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
			{
				targetPositions[i] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
				// Each chain starts after a fixed 0.2 s delay, inside the 0.5 s default wait
				// before impacts.
				SpawnChains(startPosition, targetPositions[i], VisualEffectsPoolDataItem.KindredsGraceChain, delay: 0.2f, duration: chainsDuration);
			}
			yield return new WaitForSeconds(startToImpactTime);
			for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
			{
				SpawnEffectAtPosition(targetPositions[i], VisualEffectsPoolDataItem.HealEffectAffected);
			}
			yield return new WaitForSeconds(impactToPopupTime);
			for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
			{
				// AffectedTileData is indexed in step with AffectedTiles, so entry i is the amount
				// shown over tile i.
				ShowIconPopup(EffectIconPoolDataItem.Heal, targetPositions[i], gameResult.AffectedTileData[i]);
			}
			yield return new WaitForSeconds(popupToFinishTime);
			onFinished.Invoke();
		}
	}
}

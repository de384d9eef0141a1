/*
 * Plays a charm ability. The hero animates and its audio plays; after animationToEffectTime a
 * charm effect appears, and effectToPopupTime later a damage popup shows on the affected tile.
 * onFinished runs popupToFinishTime after the popup, or at once when no tiles are affected.
 */
using System.Collections;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using System;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	public class SirenHeroAbilityEffectListener : GenericEffectListener
	{
		[SerializeField]
		private AudioGroup abilityAudio;

		[SerializeField]
		private float animationToEffectTime = 0.5f;

		[SerializeField]
		private float effectToPopupTime = 0.3f;

		[SerializeField]
		private float popupToFinishTime = 0.5f;
		
		public override bool ShowTrigger => true;
		
		public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			if (gameResult.AffectedTiles.Length <= 0)
			{
				onFinished();
				return;
			}

			Routine.Start(ShowEffect(gameResult, onFinished));
		}

		private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			TriggerHeroAbilityAnimation(gameResult.SourceTile);

			if (abilityAudio != null)
				abilityAudio.PlayRandom();

			yield return new WaitForSeconds(animationToEffectTime);

            // This uses AffectedTile, a single tile, even when AffectedTiles lists more. The
            // effect and the popup share this position.
            Vector3 position = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;

			SpawnEffectAtPosition(position, VisualEffectsPoolDataItem.SirenHeroCharmed);

            yield return new WaitForSeconds(effectToPopupTime);

            // The number shown is AffectedTileDataAmount.
            ShowIconPopup(EffectIconPoolDataItem.Damage, position, gameResult.AffectedTileDataAmount);

            yield return new WaitForSeconds(popupToFinishTime);

			onFinished();
		}
	}
}

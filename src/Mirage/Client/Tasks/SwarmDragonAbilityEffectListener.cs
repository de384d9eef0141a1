/*
 * Plays a healing ability: the hero animates with audio and may move, then each heal tile gets a
 * bolt from the hero, a healing effect and a heal popup. Tiles are handled one after another,
 * paced by the pawn's move speed. Each tile's visuals are scheduled with delays rather than
 * awaited.
 */
using System.Collections;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using System;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class SwarmDragonAbilityEffectListener : GenericEffectListener
    {
		[SerializeField]
		private AudioGroup abilityAudio;

		[SerializeField]
		private VisualEffectsPoolDataItem flyEffect;

		[SerializeField]
		private VisualEffectsPoolDataItem boltEffect;

		[SerializeField]
		private VisualEffectsPoolDataItem healingEffect;

		[SerializeField]
		private float animationStartupTime = 0.1f;

		[SerializeField]
		private float timeBeforeHealEffect = 0.1f;

		[SerializeField]
		private float timeBeforeBolt = 0.2f;

		[SerializeField]
		private float timeBeforeEffect = 0.2f;

		[SerializeField]
		private float boltDuration = 0.5f;

		[SerializeField]
		private float animationToEffectTime = 0.5f;

        [SerializeField]
        private float effectToPopupTime = 0.3f;

        [SerializeField]
        private float popupToFinishTime = 0.5f;

		[SerializeField]
		private float startHeightOffset = 0.1f;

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
			IAbilityEffectData healEffectData = gameResult[AbilityEffectType.Heal];
			IAbilityEffectData moveEffectData = gameResult[AbilityEffectType.Move];

			TriggerHeroAbilityAnimation(gameResult.SourceTile);

			if (abilityAudio != null)
				abilityAudio.PlayRandom();

			yield return new WaitForSeconds(animationStartupTime);

			// The hero is looked up from the move data, or from the result's source tile when there
			// is no move data.
			HeroVisuals heroVisuals = visualsManager.Reference.GetHeroVisuals((moveEffectData != null ? moveEffectData.FirstSourceTile : gameResult.SourceTile).Hero);

			// The move is started without waiting for it, so the heal bolts play while the hero
			// travels.
			if (moveEffectData != null && moveEffectData.AffectedTiles.Count > 1)
				heroVisuals.MoveUnit(moveEffectData.AffectedTiles[1], () => { });

			yield return new WaitForSeconds(timeBeforeHealEffect);

			for (int i = 0; i < healEffectData.AffectedTiles.Count; i++)
			{
				Vector3 targetPosition = visualsManager.Reference.GetTileVisuals(healEffectData.AffectedTiles[i]).transform.position;
				
				// These three callbacks are timed from the start of this iteration and do not
				// block the loop. With the defaults, the bolt fires at 0.2 s, the effect at 0.2 s
				// and the popup at 0.3 s.
				Routine.WaitForSeconds(timeBeforeBolt, () =>
				{
					// The start point is read when the bolt fires, so it follows the pawn if it is
					// still moving.
					FireBolt(	heroVisuals.SpawnedPawn.transform.position + Vector3.up * startHeightOffset, 
								targetPosition, 
								boltEffect, 
								0.5f, 
								targetVerticalOffset: 0.1f, 
								duration: boltDuration );
				});
				
				Routine.WaitForSeconds(timeBeforeEffect, () =>
				{
					SpawnEffectAtPosition(targetPosition, healingEffect);
				});

				// The amount is copied to a local in each iteration, so each popup shows its own
				// tile's amount.
				int healAmount = healEffectData.GetAmount(i);
				
				Routine.WaitForSeconds(effectToPopupTime, () =>
				{
					ShowIconPopup(EffectIconPoolDataItem.Heal, targetPosition, healAmount);
				});

				// This sets the spacing between tiles. With MoveSpeed 2, each tile starts 0.5 s
				// after the previous one.
				yield return new WaitForSeconds(1f / (heroVisuals.SpawnedPawn.MoveSpeed));
			}

			// This final wait counts from the end of the last tile's spacing, not from its popup.
			yield return new WaitForSeconds(popupToFinishTime);

			onFinished();
		}
	}
}

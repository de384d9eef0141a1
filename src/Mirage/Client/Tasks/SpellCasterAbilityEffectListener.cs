/*
 * Shows a hero casting a card. The pawn starts an ability loop with audio, the card is played onto
 * the affected tile, and the loop ends endAbilityDelay later. The card is named by GenericValue. A
 * remote player's cast goes through the opponent display. A local player's card is either lifted
 * from the hand or pulled out of the bin.
 */
using System.Collections;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Visualizers;
using System;
using UnityEngine;
using DG.Tweening;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.UI.Windows.Gameplay;

namespace Pelsara.Mirage.Client.Tasks
{
	public class SpellCasterAbilityEffectListener : GenericEffectListener
	{
		private ServiceReference<ICardConfigManager> cardConfigManager;
		private ServiceReference<PlayerCardVisualsController> playerCardVisuals;

		[SerializeField]
		private AudioContext abilityAudio;

		[SerializeField]
		private float endAbilityDelay = 0.5f;

		[SerializeField]
		private int playerCardPopupHeight = 500;

		[SerializeField]
		private float playerCardPopupDuration = 0.3f;

		[SerializeField]
		private float playerCardPopupToPlayTime = 1f;

		[SerializeField]
		private float playerCardPlayDuration = 0.5f;

		[SerializeField]
		private float playerCardPlayToFinishTime = 0.1f;


		public override bool ShowTrigger => true;

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// With no card to show, the caller is released at once.
			if(string.IsNullOrEmpty(gameResult.GenericValue))
			{
				onFinished();
				return;
			}

			Routine.Start(ShowEffect(gameResult, onFinished));
		}

		private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			HeroPawn heroPawn = visualsManager.Reference.GetHeroVisuals(gameResult.SourceTile.Hero).SpawnedPawn;
			heroPawn.StartAbilityLoop(new int[] { 2, 3, 4 });

            if (abilityAudio != null)
                abilityAudio.Play();

            // Only RemotePlayer takes the opponent path; any other player type is handled as
            // local.
            if (gameResult.Player.GetPlayerType() == PlayerType.RemotePlayer)
				yield return ShowRemotePlayerEffect(gameResult);
			else
				yield return ShowLocalPlayerEffect(gameResult);

			// This is scheduled, not awaited. The audio stops and onFinished runs right away, and
			// the loop ends endAbilityDelay later.
			Routine.WaitForSeconds(endAbilityDelay, () =>
			{
				heroPawn.EndAbilityLoop(new int[] { 2, 3, 4 });
			});

            if (abilityAudio != null)
                abilityAudio.Stop();

            onFinished();
		}
		
		private IEnumerator ShowRemotePlayerEffect(GenericAbilityEffectResult gameResult)
		{
			// The template is fetched at level 1, and its Level is then set to GenericAmount.
			CardTemplate template = cardConfigManager.Reference.GetCardTemplate(gameResult.GenericValue, 1);
			template.Level = gameResult.GenericAmount;

			yield return OpponentCardDisplayController.PlayCardAnimation(gameResult.AffectedTile, template);
		}

		private IEnumerator ShowLocalPlayerEffect(GenericAbilityEffectResult gameResult)
		{
			CardVisuals visuals = null;
			bool isInHand = false;

			// GenericValue may hold either a template id or a card id; the first matching card in
			// the hand is used.
			Card card = gameResult.Player.Hand.Find(c => c.TemplateID == gameResult.GenericValue || c.Id == gameResult.GenericValue);
			if (card != null)
			{
				visuals = visualsManager.Reference.GetPersistentCardVisuals(card);
				isInHand = true;
			}
			else
			{
				CardTemplate template = cardConfigManager.Reference.GetCardTemplate(gameResult.GenericValue, gameResult.GenericAmount);
				visuals = visualsManager.Reference.GetCardVisuals(template, CardVisuals.Size.Big);
				isInHand = false;
			}

			// A card that is not in the hand is shown at the bin's anchor while the extract
			// display is open. A card from the hand instead rises playerCardPopupHeight above its
			// current position.
			if (!isInHand)
			{
				playerCardVisuals.Reference.BinController.ShowExtractCard();
                visuals.ShowAt(playerCardVisuals.Reference.BinController.CardAnchor, Vector3.zero, 0.7f, default(Quaternion), false, false, false, CardVisuals.Size.None, 1f);
            }
			else
			{
                visuals.AnimateTo(playerCardPopupDuration, null, visuals.transform.position + playerCardPopupHeight * Vector3.up, Vector3.one * 0.7f, true, CardVisuals.Size.Big, -1f, Ease.OutQuad, false);
            }

            yield return new WaitForSeconds(playerCardPopupToPlayTime);

			if (!isInHand)
				playerCardVisuals.Reference.BinController.HideExtractCard();

			AnimateCardOnGrid.PlayCardOnGridUnit(visuals, gameResult.AffectedTile, playerCardPlayDuration);

			// This waits playerCardPlayToFinishTime, not the play duration. With the defaults the
			// method returns 0.1 s into a 0.5 s play animation.
			yield return new WaitForSeconds(playerCardPlayToFinishTime);

			// Only visuals created here from a template are released; visuals of a card in the
			// hand are not released here.
			if (!isInHand)
				visualsManager.Reference.ReleaseCardVisuals(visuals);
		}
	}
}

/*
 * Plays a 'replace card' result whose GenericValue is a comma-separated list of card ids. Discard
 * picks a branch by player type. For the local player, a tile effect plays and the bin shows its
 * extract-card visual. The first card's small persistent visual then tweens into the bin's card
 * anchor, and the extract visual is hidden afterwards. For a remote player, only the tile effect
 * and a short wait play. Either branch invokes onFinished exactly once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Pooling;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows.Gameplay;
using UnityEngine;
using DG.Tweening;

namespace Pelsara.Mirage.Client.Tasks
{
	/// <summary>
	/// Listens to an event and activates a Generic Ability Effect Result of the type 'Replace Card'.
	/// </summary>
	public class GenericReplaceCardListener : GenericEffectListener
	{
		/// <summary>
		/// Supplies the BinController, which owns both the extract-card visual and the anchor the
		/// card flies to.
		/// </summary>
		private ServiceReference<PlayerCardVisualsController> playerCardVisuals;

		[SerializeField]
		private float abilityToShowTime    = 0.5f;

		[SerializeField]
		private float showToDiscardTime    = 0.5f;

		[SerializeField]
		private float discardToDrawTime    = 0.5f;

		[SerializeField]
		private float drawToHideTime       = 0.5f;

		public override bool ShowTrigger => true;

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// A null or empty value names no card, so the result finishes immediately without any
			// visuals.
			if (string.IsNullOrEmpty(gameResult.GenericValue))
			{
				onFinished.Invoke();
				return;
			}

			Routine.Start(Discard(gameResult, onFinished));
		}

		private IEnumerator Discard(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// Only RemotePlayer takes the short path; every other player type gets the full card
			// animation.
			if (gameResult.Player.GetPlayerType() == PlayerType.RemotePlayer)
			{
				yield return ShowRemotePlayerEffect(gameResult, onFinished);
			} else
			{
				yield return ShowLocalPlayerEffect(gameResult, onFinished);
			}
		}

		private IEnumerator ShowLocalPlayerEffect(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// Only the first id is used; for "a,b" only card a is animated.
			string[] cards = gameResult.GenericValue.Split(',');
			Card card      = ClientModel<Card>.FromId(cards[0]);

			CardVisuals visuals = visualsManager.Reference.GetPersistentCardVisuals(card, CardVisuals.Size.Small);

			// Show effect on the tile
			float duration = abilityToShowTime + showToDiscardTime + drawToHideTime;
			// The tile effect lasts abilityToShowTime + showToDiscardTime + drawToHideTime (1.5 s
			// with defaults). This spans the whole local sequence except the tween time.
			SpawnEffectAtTile(gameResult.SourceTile, VisualEffectsPoolDataItem.GenericCardEffect, 0.1f, 0f, duration);
			
			// Wait until the card is to be discarded
			yield return new WaitForSeconds(abilityToShowTime);

			// Card extraction visual appears
			playerCardVisuals.Reference.BinController.ShowExtractCard();

			// Wait until the card is to be drawn
			yield return new WaitForSeconds(showToDiscardTime);
			// The card shrinks to 0.7 scale and eases OutExpo into the bin anchor over
			// discardToDrawTime. The coroutine blocks until the tween completes.
			yield return visuals.AnimateTo(discardToDrawTime, playerCardVisuals.Reference.BinController.CardAnchor, null, Vector3.one * 0.7f, false, CardVisuals.Size.None, -1f, Ease.OutExpo).WaitForCompletion();
			// The callback fires before the bin visual hides, so the next result can proceed while
			// the extract visual lingers for drawToHideTime.
			onFinished.Invoke();

			// Wait until the card is gone
			yield return new WaitForSeconds(drawToHideTime);

			// Card extraction visual hides
			playerCardVisuals.Reference.BinController.HideExtractCard();
		}

		private IEnumerator ShowRemotePlayerEffect(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// Show effect on the tile
			float duration = abilityToShowTime;
			// Here the tile effect lasts just abilityToShowTime.
			SpawnEffectAtTile(gameResult.SourceTile, VisualEffectsPoolDataItem.GenericCardEffect, 0.1f, 0f, duration);

			// The remote path finishes 0.3 s after the effect's duration, 0.8 s with the default
			// timing.
			yield return new WaitForSeconds(abilityToShowTime + 0.3f);
			onFinished.Invoke();
		}
	}
}

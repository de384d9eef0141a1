/*
 * Shows a card gained through a hero ability. The card rises from the hero's tile in UI space,
 * then either joins the local player's hand or flies off-screen for the opponent. The card is
 * named by the first comma-separated entry of GenericValue. onFinished runs after the exit
 * animation and moveToFinishTime, or at once when GenericValue is empty.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.UI.Visualizers;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	public class SatyrHeroAbilityEffectListener : GenericEffectListener
	{
		private ServiceReference<IGrid> grid;
		private ServiceReference<Pelsara.Mirage.UI.Windows.Gameplay.PlayerCardVisualsController> playerCardVisuals;

		[SerializeField]
		private float moveToFinishTime;

		[SerializeField]
		private float animationToCardTime = 0.5f;

		[SerializeField]
		private float cardPopupDuration = 0.4f;

		[SerializeField]
		private float cardPopupToMoveTime = 0.8f;

		[SerializeField]
		private float playerCardMoveDuration = 0.5f;

		[SerializeField]
		private float opponentCardMoveDuration = 0.5f;

		public override bool ShowTrigger => true;

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			if(string.IsNullOrEmpty(gameResult.GenericValue))
			{
				onFinished();
				return;
			}

			// Only values[0] is read; any further entries are ignored here.
			string[] values = gameResult.GenericValue.Split(',');

			CardVisuals visuals = visualsManager.Reference.GetPersistentCardVisuals(ClientModel<Card>.FromId(values[0]));

			Routine.Start(ShowEffect(gameResult, visuals, onFinished));
		}

		private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, CardVisuals visuals, Action onFinished)
		{
			Vector3 uiPosition = grid.Reference.CoordinatesToUIPosition(gameResult.SourceTile.Coordinates);
			
			TriggerHeroAbilityAnimation(gameResult.SourceTile);

			yield return new WaitForSeconds(animationToCardTime);

			visuals.ShowAt(windowService.Reference.RectTransform, uiPosition, 0.2f, default(Quaternion), false, false, false, CardVisuals.Size.None, 0.5f);

            // The rise runs during the cardPopupToMoveTime wait below. The card climbs 200 units
            // above the tile at 0.8 scale.
            visuals.AnimateTo(cardPopupDuration, null, uiPosition + Vector3.up * 200f, Vector3.one * 0.8f, true, CardVisuals.Size.Big, 1f, Ease.OutBack, false);

			yield return new WaitForSeconds(cardPopupToMoveTime);

			// Only the local player's cards go to the hand; every other player type takes the
			// remote exit.
			if (gameResult.Player.GetPlayerType() == Configs.Players.PlayerType.LocalPlayer)
				yield return LocalPlayerCardExit(visuals);
			else
				yield return RemotePlayerCardExit(visuals);

			// With the defaults, the local path takes 0.5 + 0.8 + 0.5 + 0 = 1.8 s before
			// onFinished runs.
			yield return new WaitForSeconds(moveToFinishTime);

			onFinished();
		}

		private IEnumerator LocalPlayerCardExit(CardVisuals visuals)
		{
			// The visuals are handed to the hand controller and are not released here, unlike on
			// the remote path.
			playerCardVisuals.Reference.HandVisualsController.AddNewCard(visuals, playerCardMoveDuration);

			yield return new WaitForSeconds(playerCardMoveDuration);
		}

		private IEnumerator RemotePlayerCardExit(CardVisuals visuals)
		{
			Tween tween = visuals.AnimateTo(opponentCardMoveDuration, null, new Vector3(0f, 1300f), Vector3.one * 0.4f, true, CardVisuals.Size.None, -1f, Ease.InQuad, false);

			// The release waits for the tween to complete, so the card is not returned while it is
			// still in flight.
			yield return tween.WaitForCompletion();

			visualsManager.Reference.ReleaseCardVisuals(visuals);
		}
	}
}

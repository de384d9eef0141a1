/*
 * Plays a hero's card-summoning ability. The hero pawn loops its ability animation while, for a
 * non-remote player, the card named by GenericValue is lifted from the hand or pulled from the bin
 * display and played onto the affected tile. OnResultActivated skips results with no GenericValue.
 * ShowEffect waits on the card routine, then ends the animation loop and calls onFinished.
 * ShowRemotePlayerEffect builds a template from the same GenericValue and GenericAmount and plays
 * it through OpponentCardDisplayController.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows.Gameplay;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class UndeadHeroAbilityEffectListener : GenericEffectListener
    {
        #region References

        private ServiceReference<ICardConfigManager> cardConfigManager;
        private ServiceReference<PlayerCardVisualsController> playerCardVisuals;

        #endregion

        #region Serialized Fields

        [SerializeField] private float animationToEffectTime;

        [SerializeField] private int playerCardPopupHeight = 500;
        [SerializeField] private float playerCardPopupDuration = 0.3f;
        [SerializeField] private float playerCardPopupToPlayTime = 1f;
        [SerializeField] private float playerCardPlayDuration = 0.5f;
        [SerializeField] private float playerCardPlayToFinishTime = 0.1f;

        #endregion

        public override bool ShowTrigger { get { return true; } }

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (string.IsNullOrEmpty(gameResult.GenericValue))
            {
                onFinished();
                return;
            }

            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            var heroPawn = visualsManager.Reference.GetHeroVisuals(gameResult.SourceTile.Hero).SpawnedPawn;
            // The loop started here is ended after the card routine, so the animation spans the
            // whole card display. The same argument, 2, is passed to both the start and end calls.
            heroPawn.StartAbilityLoop(2);
            yield return new WaitForSeconds(animationToEffectTime);

            // Remote players get only the animation and the delay, with no card visuals.
            if (gameResult.Player.GetPlayerType() != PlayerType.RemotePlayer)
                yield return ShowLocalPlayerEffect(gameResult);

            heroPawn.EndAbilityLoop(2);
            onFinished();
        }

        private IEnumerator ShowRemotePlayerEffect(GenericAbilityEffectResult gameResult)
        {
            var template = cardConfigManager.Reference.GetCardTemplate(gameResult.GenericValue, gameResult.GenericAmount);

            yield return OpponentCardDisplayController.PlayCardAnimation(gameResult.AffectedTile, template);
        }

        private IEnumerator ShowLocalPlayerEffect(GenericAbilityEffectResult gameResult)
        {
            CardVisuals visuals = null;
            bool isInHand = false;
            // Matches on either the template ID or the card ID, taking the first card Find
            // returns.
            var cardInHand = gameResult.Player.Hand.Find(c => c.TemplateID == gameResult.GenericValue || c.Id == gameResult.GenericValue);
            if (cardInHand != null)
            {
                visuals = visualsManager.Reference.GetPersistentCardVisuals(cardInHand);
                isInHand = true;
            }
            else
            {
                var template = cardConfigManager.Reference.GetCardTemplate(gameResult.GenericValue, gameResult.GenericAmount);
                visuals = visualsManager.Reference.GetCardVisuals(template, CardVisuals.Size.Big);
                isInHand = false;
            }

            // A card not in hand is shown at the bin's card anchor at 0.7 scale. A card in hand
            // rises playerCardPopupHeight units (500 by default) from where it is and scales to
            // 0.7.
            if (!isInHand)
            {
                playerCardVisuals.Reference.BinController.ShowExtractCard();
                visuals.ShowAt(playerCardVisuals.Reference.BinController.CardAnchor, Vector3.zero, 0.7f);
            }
            else
                visuals.AnimateTo(playerCardPopupDuration, null, visuals.transform.position + playerCardPopupHeight * Vector3.up, new Vector3(0.7f, 0.7f, 0.7f), true);

            yield return new WaitForSeconds(playerCardPopupToPlayTime);
            if (!isInHand)
                playerCardVisuals.Reference.BinController.HideExtractCard();
            AnimateCardOnGrid.PlayCardOnGridUnit(visuals, gameResult.AffectedTile, playerCardPlayDuration);

            yield return new WaitForSeconds(playerCardPlayToFinishTime);
            // Only visuals built here from the template are released. Hand cards use persistent
            // visuals obtained from visualsManager.
            if (!isInHand)
                visualsManager.Reference.ReleaseCardVisuals(visuals);
        }
    }
}

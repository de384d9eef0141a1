/*
 * Runs the second stage's tutorial, keyed to the local player's turns. Each local TurnStarted adds
 * a one-shot ResultQueueFinished listener, and when it fires, turnCounter picks what to show: the
 * mana panels on the first turn and the targeted spell balloon on the second. The mana part is a
 * tap-driven chain of two panels, while the spell part ends on the next ResultQueueStarted.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.UI.Windows.Gameplay;
using UnityEngine;
using DG.Tweening;
namespace Pelsara.Mirage.UI.Windows.Tutorial
{
    public class Stage2Tutorial : StageTutorial
    {
        [Header("Mana Rules")]
        [SerializeField]
        private CanvasGroup manaGroup;

        [Header("Card Mana Rules")]
        [SerializeField]
        private CanvasGroup cardManaGroup;
        [SerializeField]
        private RectTransform cardPosition;

        [Header("Targeted Spell Rules")]
        [SerializeField]
        private string targetedSpellTitle;
        [SerializeField]
        private string targetedSpellDescription;
        private ServiceReference<PlayerCardVisualsController> cardVisuals;
        private ServiceReference<IGameService> gameService;

        private GameResultQueue resultQueue { get { return gameService.Reference.GameResultQueue; } }
        /// <summary>
        /// Counts the local turns whose queue has finished. It is read and incremented only in
        /// OnLocalPlayerInputStarted.
        /// </summary>
        private int turnCounter;
        protected override void OnTutorialStarted()
        {
            base.OnTutorialStarted();
            resultQueue.AddResultListener<TurnStarted>(OnLocalPlayerStartTurn, IsPlayerMe);

            manaGroup.gameObject.SetActive(false);
            manaGroup.alpha = 0;

            cardManaGroup.gameObject.SetActive(false);
            cardManaGroup.alpha = 0;
        }

        private bool IsPlayerMe(IPlayerResult gameResult)
        {
            return gameResult.Player.GetPlayerType() == PlayerType.LocalPlayer;
        }

        private void OnLocalPlayerStartTurn(TurnStarted gameResult)
        {
            
            // Added on every local turn start and removed in its handler, so it fires once per
            // turn, on the queue's next finish.
            resultQueue.AddResultListener<ResultQueueFinished>(OnLocalPlayerInputStarted);
        }

        private void OnLocalPlayerInputStarted(ResultQueueFinished gameResult)
        {
            resultQueue.RemoveResultListener<ResultQueueFinished>(OnLocalPlayerInputStarted);
            // Turn 0 shows mana, turn 1 the targeted spell, turn 2 nothing, and turn 3 removes the
            // TurnStarted listener. The counter then stops at 4 and later turns are ignored.
            if (turnCounter == 0)
            {
                ShowManaTutorial();
            }
            else if (turnCounter == 1)
            {
                ShowTargetedSpellTutorial();
            }
            else if (turnCounter == 3)
            {
                resultQueue.RemoveResultListener<TurnStarted>(OnLocalPlayerStartTurn, IsPlayerMe);
            }

            turnCounter++;
        }

        private void ShowManaTutorial()
        {
            // Input stays disabled across both mana panels and returns in OnCardManaContinue, 0.8
            // s after the last tap.
            tutorialWidgets.DisableInteraction();
            tutorialWidgets.TapToContinue(() => {
                OnManaContinue();
            });
            manaGroup.gameObject.SetActive(true);
            manaGroup.DOFade(1, 0.4f);
        }

        private void OnManaContinue()
        {
            EndTutorialStep("Explains Manapool", 1);
            tutorialWidgets.DisableInteraction();
            manaGroup.DOFade(0, 0.4f).OnComplete(() => {
                manaGroup.gameObject.SetActive(false);

                // The card mana panel opens only after the mana panel has faded out and been
                // deactivated.
                ShowCardManaTutorial();
            });
        }

        private void ShowCardManaTutorial()
        {
            tutorialWidgets.TapToContinue(() =>
            {
                OnCardManaContinue();
            });
            tutorialWidgets.DisableInteraction();
            cardManaGroup.gameObject.SetActive(true);
            cardManaGroup.DOFade(1, 0.4f);

            // Card 0 loses its highlight and is shown at cardPosition. OnCardManaContinue restores
            // the highlight and reorders it back.
            cardVisuals.Reference.HandVisualsController.SetHighlightActive(0, false);
            cardVisuals.Reference.HandVisualsController.DisplayCardAt(0, cardPosition);
        }

        private void OnCardManaContinue()
        {
            EndTutorialStep("Explains Mana Attribute", 2);
            cardManaGroup.DOFade(0, 0.4f).OnComplete(() => {
                cardManaGroup.gameObject.SetActive(false);

                cardVisuals.Reference.HandVisualsController.SetHighlightActive(0, true);
                cardVisuals.Reference.HandVisualsController.ReorderCards(0, 0.3f);
            });
            Routine.WaitForSeconds(0.8f, () =>
            {
                tutorialWidgets.EnableInteraction();
            });
        }

        private void ShowTargetedSpellTutorial()
        {
            resultQueue.AddResultListener<ResultQueueStarted>(OnResultQueueStarted);
            // The balloon gets no continue callback. The step ends instead on the next
            // ResultQueueStarted result.
            tutorialWidgets.ShowBalloon(targetedSpellTitle, targetedSpellDescription, 625, null, true);
        }

        private void OnResultQueueStarted(ResultQueueStarted gameResult)
        {
            EndTutorialStep("Explains Targetted Spells", 3, true);
            // Removed after one call, so only the first queue start after the balloon closes the
            // step.
            resultQueue.RemoveResultListener<ResultQueueStarted>(OnResultQueueStarted);
        }
    }
}

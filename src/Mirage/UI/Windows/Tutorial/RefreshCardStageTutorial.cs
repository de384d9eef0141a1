/*
 * Teaches card recycling during a campaign match by following game results. The local player's
 * turn starts are counted: the first opens a recycle balloon and starts listening for a recycled
 * card, and the second shows a reminder and stops the counting. Recycling a card ends the tutorial
 * step and restores the done-button flag. For a stage still marked Available, it also listens for
 * match rewards and creates the starter deck after a win.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Multiplayer;
using UnityEngine;
using Pelsara.Mirage.UI.Windows.Gameplay;

namespace Pelsara.Mirage.UI.Windows.Tutorial
{
    public class RefreshCardStageTutorial : StageTutorial
    {
        [SerializeField]
        private string refreshCardTitle;

        [SerializeField]
        private string refreshCardDescription;

        [SerializeField]
        private string reminderTitle;

        [SerializeField]
        private string reminderDescription;

        /// <summary>
        /// Read through the service each time rather than cached.
        /// </summary>
        private GameResultQueue resultQueue { get { return gameService.Reference.GameResultQueue; } }

        private Framework.Core.ServiceLocator.ServiceReference<IGameService> gameService = new Framework.Core.ServiceLocator.ServiceReference<IGameService>();
        private Framework.Core.ServiceLocator.ServiceReference<CampaignService> campaignService = new Framework.Core.ServiceLocator.ServiceReference<CampaignService>();
        private Framework.Core.ServiceLocator.ServiceReference<MultiplayerService> multiplayerService = new Framework.Core.ServiceLocator.ServiceReference<MultiplayerService>();
        private Framework.Core.ServiceLocator.ServiceReference<IDeckManager> deckManager = new Framework.Core.ServiceLocator.ServiceReference<IDeckManager>();

        /// <summary>
        /// Records whether the reward callback was added, so OnTutorialEnded removes only one that
        /// exists.
        /// </summary>
        private bool listeningToRewards = false;

        private int turnCount;

        /// <summary>
        /// The done-button flag stays false until OnCardRecycled sets it back.
        /// </summary>
        protected override void OnTutorialStarted()
        {
            // listen for turns
            resultQueue.AddResultListener<TurnStarted>(OnTurnStarted, IsPlayerMe);
            DoneButtonController.instance.ShowButtonWhenRecycleLeft = false;

            if (campaignService.Reference.SelectedStage.Progress == Progress.Available)
            {
                multiplayerService.Reference.GetListener<MatchRewardListener>().AddCallback(OnRewardsGained);
                listeningToRewards = true;
            }
        }

        protected override void OnTutorialEnded()
        {
            if (listeningToRewards)
            {
                multiplayerService.Reference.GetListener<MatchRewardListener>().RemoveCallback(OnRewardsGained);
                listeningToRewards = false;
            }
        }

        /// <summary>
        /// Only the local player's turns reach here, because the listener is filtered by
        /// IsPlayerMe.
        /// </summary>
        private void OnTurnStarted(TurnStarted gameResult)
        {
            turnCount++;

            // first turn, show an opportunity to recycle
            if (turnCount == 1)
            {
                resultQueue.AddResultListener<CardRecycled>(OnCardRecycled);
                // The recycle listener is added at once, so a card recycled during the two-second
                // delay still ends the step.
                Routine.WaitForSeconds(2f, () => {

                    tutorialWidgets.ShowBalloon(refreshCardTitle, refreshCardDescription, 338f);
                });
            }

            // second turn, show a reminder
            if (turnCount == 2)
            {
                // Removing the listener here means turnCount stops at 2 and no further balloons
                // appear.
                resultQueue.RemoveResultListener<TurnStarted>(OnTurnStarted, IsPlayerMe);
                Routine.WaitForSeconds(2f, () => {
                    tutorialWidgets.ShowBalloon(reminderTitle, reminderDescription, 0, OnContinueTapped);
                });
            }
        }

        private void OnContinueTapped()
        {
            tutorialWidgets.HideBalloon();
        }

        /// <summary>
        /// Runs once: the listener removes itself, so later recycles do nothing here.
        /// </summary>
        private void OnCardRecycled(CardRecycled gameResult)
        {
            EndTutorialStep("Explains Card Recycling", 1, true);
            resultQueue.RemoveResultListener<CardRecycled>(OnCardRecycled);
            tutorialWidgets.HideBalloon();
            DoneButtonController.instance.ShowButtonWhenRecycleLeft = true;
        }

        /// <summary>
        /// Losses are ignored; only a win creates the starter deck.
        /// </summary>
        private void OnRewardsGained(Multiplayer.MatchEndData data)
        {
            if(data.DidWin == false)
            {
                return;
            }

            deckManager.Reference.CreateStarterDeck();
        }

        /// <summary>
        /// Filter for the turn listeners: keeps results whose player type is LocalPlayer.
        /// </summary>
        private bool IsPlayerMe(IPlayerResult gameResult)
        {
            return gameResult.Player.GetPlayerType() == PlayerType.LocalPlayer;
        }
    }
}

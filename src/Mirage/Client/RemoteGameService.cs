/*
 * Runs a server-driven match on the client. It either asks the multiplayer service for a
 * singleplayer match or accepts a match-start message, then caches the match state, options, board
 * and active player. It loads the board environment and replays the server's initial game results
 * through a result queue. Player moves are sent as match messages, and their failures go to one
 * shared error handler. Match results and rewards arrive through listener callbacks that StartGame
 * registers; the reward callback waits for the queue to finish, calls Reset to unregister them and
 * clear the queue and client models, then shows the reward and returns to the menu.
 */
using System;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Camera;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.GameFlow;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.SceneManagement;
using Pelsara.Mirage.StateMachine.Game;
using Pelsara.Mirage.Timers;
using Pelsara.Mirage.UI;
using Pelsara.Mirage.UI.Windows;
using Promises;
using UnityEngine;
using Pelsara.Framework.Routines;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.UI.Widgets.Buttons;

namespace Pelsara.Mirage.Client
{
    public class RemoteGameService : IGameService
    {
        private ServiceReference<TimerService> timerService = new ServiceReference<TimerService>();
        private ServiceReference<GameDataService> gameDataService = new ServiceReference<GameDataService>();
        private ServiceReference<GameStateMachine> gameStateMachine = new ServiceReference<GameStateMachine>();
        private ServiceReference<MultiplayerService> multiplayerService = new ServiceReference<MultiplayerService>();
        private ServiceReference<CameraController> cameraController = new ServiceReference<CameraController>();
        private ServiceReference<BackgroundController> backgroundController = new ServiceReference<BackgroundController>();
        private ServiceReference<KongAnalyticsService> analyticsService = new ServiceReference<KongAnalyticsService>();
        private ServiceReference<GameFlowManager> gameFlowManager = new ServiceReference<GameFlowManager>();

        /// <summary>
        /// Plays the server's game results in order; StartGame attaches the TurnStarted listener
        /// here and OnMatchReward attaches a finish listener.
        /// </summary>
        private GameResultQueue gameResultQueue = new GameResultQueue();
        public GameResultQueue GameResultQueue { get { return gameResultQueue; } }


        private GameBoard gameBoard;
        public GameBoard GameBoard { get { return gameBoard; } }
        private Options options;
        public Options Options { get { return options; } }
        private MatchState matchState;
        public MatchState MatchState
        {
            get { return matchState; }
            set { matchState = value; }
        }

        public string CurrentMatchId
        {
            get { return matchState.MatchID; }
        }
        public Player LocalPlayer
        {
            get { return ClientModel<Player>.FromId(matchState.LocalPlayer.Id); }
        }

        public Player RemotePlayer
        {
            get { return ClientModel<Player>.FromId(matchState.RemotePlayer.Id); }
        }

        public Player BottomPlayer
        {
            get { return ClientModel<Player>.FromId(matchState.BottomPlayer.Id); }
        }

        public Player TopPlayer
        {
            get { return ClientModel<Player>.FromId(matchState.TopPlayer.Id); }
        }

        /// <summary>
        /// Taken from the match state in StartGame and replaced on every TurnStarted result;
        /// ActivePlayer resolves it through ClientModel on each read.
        /// </summary>
        private string activePlayerId;
        public Player ActivePlayer
        {
            get
            {
                return ClientModel<Player>.FromId(activePlayerId);
            }
        }

        public event Action OnGameInitializedEvent;
        public event Action OnGameLoadedEvent;
        public event Action OnGameTerminatedEvent;
        public event Action OnLocalPlayerEndTurnEvent;

        private bool isSinglePlayer;
        public bool IsSinglePlayer { get { return isSinglePlayer; } }

        /// <summary>
        /// Set by EndTurn so that the next remote TurnStarted result does not dispatch
        /// OnLocalPlayerEndTurnEvent a second time.
        /// </summary>
        private bool turnWasEnded;

        /// <summary>
        /// Blocks repeated StartSingleplayer calls until the match-start reply or its error
        /// arrives.
        /// </summary>
        private bool startingSingplePlayer;

        public RemoteGameService()
        {
            // StartGame is installed as the match-start listener's default callback, the same
            // entry point StartSingleplayer uses.
            multiplayerService.Reference.GetListener<MatchStartListener>().SetDefaultCallback(matchStartData =>
            {
                Debug.LogFormat("<color=#FFA500>{0}</color>", "GAME STARTED WITHOUT ANY LISTENERS. THIS IS TEMPORARY");
                StartGame(matchStartData);
            });
        }

        public Player GetPlayer(PlayerType playerType)
        {
            switch (playerType)
            {
                case PlayerType.LocalPlayer:
                    return LocalPlayer;
                case PlayerType.RemotePlayer:
                    return RemotePlayer;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Compares with ==; for any PlayerType other than local or remote, GetPlayer yields null.
        /// </summary>
        public bool IsPlayerActive(PlayerType playerType)
        {
            return GetPlayer(playerType) == ActivePlayer;
        }

        public void StartSingleplayer()
        {
            if (startingSingplePlayer) return;
            startingSingplePlayer = true;
            isSinglePlayer = true;
            // The one-shot listener is attached before the request is sent, so the reply cannot
            // arrive before anything listens; the flag is cleared on success and on failure so a
            // later call can retry.
            multiplayerService.Reference.ListenOnce<MatchStartListener, MatchStartData>().Then(matchStartData =>
            {
                startingSingplePlayer = false;
                StartGame(matchStartData);
                return (IPromise)new Promise();
            }).Catch(ex =>
            {
                startingSingplePlayer = false;
                Debug.LogError("Error starting singleplayer: " + ex);
            });

            StatusWindow.Show(new Promise(), true, 0, true);
            
            multiplayerService.Reference.SendStartSingleplayer();
        }

        public void StartGame(MatchStartData matchStartData)
        {
            // Reset removes these two callbacks again; StartGame adds them for each match.
            multiplayerService.Reference.GetListener<MatchResultListener>().AddCallback(OnMatchResult);
            multiplayerService.Reference.GetListener<MatchRewardListener>().AddCallback(OnMatchReward);

            gameResultQueue.AddResultListener<TurnStarted>(OnTurnStarted);

            // Match data is cached before the state transition and the initialized event, so their
            // handlers can already read MatchState, Options, GameBoard and ActivePlayer.
            matchState = matchStartData.MatchState;
            options = matchStartData.Options;
            gameBoard = matchState.GameBoard;
            activePlayerId = matchState.ActivePlayer.Id;

            gameStateMachine.Reference.DoTransition<StartGameTransition>();

            OnGameInitializedEvent.Dispatch();

            cameraController.Reference.SwitchToCamera(CameraController.Type.InGame);
            // The environment loads first; once it finishes and a further 0.01 seconds pass, the
            // loaded event fires, the initial results play with Play's second argument false, and
            // the background is set.
            EnvironmentLoader.LoadEnvironment(matchState.BoardLayout, () =>
            {
                Routine.WaitForSeconds(0.01f, () =>
                {
                    OnGameLoadedEvent.Dispatch();
                    GameResultQueue.Play(matchStartData.gameResults, false);
                    backgroundController.Reference.SetBackground(matchState.BoardLayout);
                });
            });

        }

        void OnTurnStarted(TurnStarted gameResult)
        {
            activePlayerId = gameResult.Player.Id;

            if (activePlayerId != LocalPlayer.Id) //local player can't start turn, so if OnTurnStarted event is triggered with active player set to local, it means it's remote player starting 
            {
                // A non-local active player means the local turn just ended: if EndTurn already
                // dispatched the event, only the flag is cleared, otherwise the event is
                // dispatched here, so it fires once per local turn either way.
                if (!turnWasEnded)
                    OnLocalPlayerEndTurnEvent.Dispatch();
                else
                    turnWasEnded = false;
            }
        }

        void OnMatchResult(MatchResultData matchResultData)
        {
            options = matchResultData.Options;

            // True only when the server reports the match finished and the reason is Conceded;
            // Options is replaced with the server's latest set before these results play.
            bool conceded = matchResultData.DidMatchFinish && matchResultData.FinishReason == ReasonType.Conceded;

            GameResultQueue.Play(matchResultData.GameResults, conceded);
        }

        void OnMatchReward(MatchEndData matchEndData)
        {
            // The reward screen waits until the result queue reports it has finished, so the final
            // results play out first; Reset then unregisters the match callbacks and unloads the
            // environment before the win or lose transition.
            GameResultQueue.AddResultListener<ResultQueueFinished>((gameResult) =>
            {
                Reset();
                UserDataUpdate userUpdate = matchEndData.UserDataUpdate;
                var progressReward = new UI.Windows.RewardDisplay.ProgressReward(userUpdate, matchEndData.DidWin, !matchEndData.DidWin);
                if (matchEndData.DidWin)
                    gameStateMachine.Reference.DoTransition<WinGameTransition>();
                else
                    gameStateMachine.Reference.DoTransition<LoseGameTransition>();
                progressReward.SetReturnToPreviousScreen(false);
                // When the reward window's promise resolves, OnMatchRewardShown resets the state
                // machine and opens the main menu or campaign.
                progressReward.Show().Then(OnMatchRewardShown);
            });
        }

        void OnMatchRewardShown()
        {
            gameStateMachine.Reference.DoTransition<ResetGameTransition>();
            gameFlowManager.Reference.OpenMainMenuOrCampaign();
        }

        public IPromise PlayCard(Cards.Card card, Board.Tile tile)
        {
            // Turns the chosen card and tile into the server's option indices, using the options
            // from the latest match start or match result.
            PlayOption playOption = options.GetPlayOption(card, tile);
            MessageSendPlayCard playCardMessage = new MessageSendPlayCard(CurrentMatchId, playOption.CardIndex, playOption.TargetIndex);

            return DoGameplayAction(playCardMessage);
        }

        public IPromise RecycleCard(Cards.Card card)
        {
            RecycleOption recycleOption = options.GetRecycleOption(card);
            MessageSendRecycleCard recycleCardMessage = new MessageSendRecycleCard(CurrentMatchId, recycleOption.CardIndex);

            return DoGameplayAction(recycleCardMessage);
        }

        public IPromise EndTurn()
        {
            // The flag and the end-turn event come before the message is sent, so the event fires
            // locally without waiting for the server.
            turnWasEnded = true;
            OnLocalPlayerEndTurnEvent.Dispatch();
            MessageSendEndTurn endTurnMessage = new MessageSendEndTurn(CurrentMatchId);

            return DoGameplayAction(endTurnMessage);
        }

        public IPromise ForfeitGame()
        {
            MessageSendMatchForfeit forfeitMessage = new MessageSendMatchForfeit(CurrentMatchId);

            return DoGameplayAction(forfeitMessage);
        }

        DateTime GetGameplayExpireTime()
        {
            // A default TurnExpirationTime means no turn timer and yields default; otherwise it is
            // local now plus the remaining turn time, e.g. 20 s remaining at 12:00:00 gives
            // 12:00:20.
            DateTime remainingTimeExpire = timerService.Reference.TurnExpirationTime == default(DateTime) ? default(DateTime) : DateTime.Now + timerService.Reference.RemainingTurnTime;
            return remainingTimeExpire;
        }

        IPromise DoGameplayAction(SendMatchMessage message)
        {
            // Every gameplay message passes the turn expiry; a rejection is cast to
            // NetworkErrorException and handled, and the promise returned is the one with that
            // handler attached.
            var promise = multiplayerService.Reference.HandleGameplayAction(message, GetGameplayExpireTime()).Catch(exc =>
            {
                HandleGameplayException((NetworkErrorException)exc);
            });
            
            return promise;
        }

        void HandleGameplayException(NetworkErrorException exception)
        {
            NetworkErrorType errorType = exception.errorType;

            // Only an unknown-match error in a campaign game gets a reaction, a popup whose
            // confirm button resets everything and returns to the menu or campaign; other errors
            // and game types are ignored here.
            switch (errorType)
            {
                case NetworkErrorType.MIRAGE_GAMEPLAY_UNKNOWN_MATCH:

                    if (gameDataService.Reference.GameType == GameType.Campaign)
                    {
                        ILocalizationService localizationService = Service<ILocalizationService>.Instance;
                        InfoPopupWindow.Show(string.Empty, localizationService.GetString("unknown-match-error"), new ButtonData("generic_confirm", null, () =>
                        {
                            Reset();
                            gameStateMachine.Reference.DoTransition<ResetGameTransition>();
                            gameFlowManager.Reference.OpenMainMenuOrCampaign();
                        }));
                    }

                    break;
            }
        }

        public void Reset()
        {
            // Teardown order: unsubscribe from match results and rewards, announce termination,
            // unload the environment, then clear the queued results and all client models.
            isSinglePlayer = false;
            multiplayerService.Reference.GetListener<MatchResultListener>().RemoveCallback(OnMatchResult);
            multiplayerService.Reference.GetListener<MatchRewardListener>().RemoveCallback(OnMatchReward);

            OnGameTerminatedEvent.Dispatch();

            EnvironmentLoader.UnloadCurrentEnvironment();

            GameResultQueue.Clear();
            ClientModel.ClearAll();
        }
    }
}

/*
 * Reports player activity to the analytics service: session start, gameplay start and end, turn
 * counts, economy transactions and window navigation. OnGameSceneStart does all the wiring. It
 * registers callbacks on multiplayer listeners, game events and window events, then rebuilds the
 * table of named window locations and navigation actions. Closures share a captured match state so
 * the end-of-game report can use the state seen at start or resume. Window focus and shop tab
 * changes pass through OnNavAction, which matches them against the action table before anything is
 * sent.
 */
using Pelsara.Framework.Core;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.SceneManagement;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Mirage.UI.Windows.RewardDisplay;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Mirage.Analytics
{
    public class AnalyticsReporter : MonoBehaviour, IOnGameSceneStart
    {
        private static InstantResultHandler<TurnStarted> OnTurnStarted;
        private class NavLocation
        {
            /// <summary>
            /// Every constructed location adds itself here, including Any. OnNavAction searches
            /// this list to turn an origin window ID into a label.
            /// </summary>
            public static List<NavLocation> All = new List<NavLocation>();
            /// <summary>
            /// Marks an action that accepts any origin window. It is compared by reference, so its
            /// null ID and label are never reported.
            /// </summary>
            public static NavLocation Any = new NavLocation(null, null);

            private WindowID windowId;
            private string label;

            public NavLocation(WindowID windowId, string label)
            {
                this.windowId = windowId;
                this.label = label;
                All.Add(this);
            }

            public WindowID WindowId { get { return windowId; } }
            public string Label { get { return label; } }
        }

        private class NavAction
        {
            private NavLocation origin;
            private Func<string> subPanel;
            private NavLocation target;

            public NavAction(NavLocation origin, NavLocation target, Func<string> subPanel = null)
            {
                this.origin = origin;
                this.target = target;
                this.subPanel = subPanel;
            }

            public NavLocation Origin { get { return origin; } }
            /// <summary>
            /// The delegate is called on every read, so the value reflects the moment the action is
            /// reported; with no delegate the result is null.
            /// </summary>
            public string SubPanel { get { return subPanel != null ? subPanel() : null; } }
            public NavLocation Target { get { return target; } }
        }


        #region Members
        private List<NavAction> navActions = new List<NavAction>();
        #endregion

        public void OnGameSceneStart()
        {
            // Sends the user tag update and closes the "Startup" loading phase before any game
            // listeners are registered.
            var kongAPI = KongregateAPI.GetAPI();
            var kongAnalytics = kongAPI.Analytics;
            var tags = new Dictionary<string,object>();
            tags.Add("supported_awards", "coins gems");
            kongAnalytics.GameUserUpdate(tags);

            var analyticsService = ServiceLocator.Service<KongAnalyticsService>.Instance;
            analyticsService.LoadingEnds("Startup");

            var multiplayerService = ServiceLocator.Service<MultiplayerService>.Instance;
            var localGameService = ServiceLocator.Service<IGameService>.Instance; 
            var localGameResultQueue = localGameService.GameResultQueue;





            multiplayerService.GetListener<ReceiveKongLoginRewardListener>().AddCallback(userDataUpdate =>
            {
                new ProgressReward(userDataUpdate, false, false).Show();
                analyticsService.EconomyTransaction("Kong Login Bonus", string.Empty, "Kong Offer", userDataUpdate);
            });


            multiplayerService.GetListener<ReceivePlayerGameInfoListener>().AddCallback((PlayerGameInfoData data) =>
            {
                foreach (GiftedRewardData reward in data.Gifts)
                {
                    analyticsService.EconomyTransaction("Gift", string.Empty, reward.Context, reward.Rewards);
                }
            });

            // Raises the stored GameTurns counter by one per TurnStarted result, starting from 0
            // when nothing is stored, so the first turn stores 1.
            var onTurnStarted = new InstantResultHandler<TurnStarted>(turnStartedResult =>
            {
                DataStorage<AnalyticsDataKey>.SetData(AnalyticsDataKey.GameTurns, DataStorage<AnalyticsDataKey>.GetData(AnalyticsDataKey.GameTurns, 0) + 1);
            });

            // Shared by the closures below. It is set at game initialization or match resume and
            // read when the game terminates after a reward, so GameplayEnds gets the state even if
            // the service has moved on.
            MatchState cachedMatchState = null;
            localGameService.OnGameInitializedEvent += () =>
            {
                cachedMatchState = localGameService.MatchState;

                analyticsService.GameplayStarts(localGameService.MatchState);
                // The turn listener is added on each initialization of a local game.
                localGameResultQueue.AddResultListener(onTurnStarted);
            };

            multiplayerService.GetListener<MatchResumeListener>().AddCallback(matchStartData => { cachedMatchState = matchStartData.MatchState; });

            multiplayerService.GetListener<MatchRewardListener>().AddCallback(matchEndData =>
            {
                // Declared as null first so the lambda can refer to itself and unsubscribe. Each
                // reward event adds one handler that reports GameplayEnds at the next termination
                // and then removes itself.
                Action onGameTerminatedCallback = null;

                onGameTerminatedCallback = () =>
                {
                    localGameService.OnGameTerminatedEvent -= onGameTerminatedCallback;

                    analyticsService.GameplayEnds(matchEndData, cachedMatchState);
                };

                localGameService.OnGameTerminatedEvent += onGameTerminatedCallback;
            });


            multiplayerService.GetListener<CardUnlockedListener>().AddCallback(userDataUpdate =>
            {
                string unlockedCardId = string.Empty;

                // Keeps only the last card ID visited; if the update has no card changes, an empty
                // string is reported.
                userDataUpdate.ForEachCardChange((cardId, x) => { unlockedCardId = cardId; });

                var resourceChanges = new Dictionary<string, DataUpdate>();
                // Copies only the resource changes into a new update, so card changes are left out
                // of the economy transaction. A repeated resource ID keeps its last value.
                userDataUpdate.ForEachResourceChange((resourceId, dataUpdate) => { resourceChanges[resourceId] = dataUpdate; });
                var resourceData = new UserDataUpdate(resourceChanges);

                analyticsService.EconomyTransaction("Card Crafting", unlockedCardId, "Upgrade Screen", resourceData);
            });


            multiplayerService.GetListener<CardFusedListener>().AddCallback((cardDataUpdate, userDataUpdate) =>
            {
                var resourceChanges = new Dictionary<string, DataUpdate>();
                userDataUpdate.ForEachResourceChange((resourceId, dataUpdate) => { resourceChanges[resourceId] = dataUpdate; });
                var resourceData = new UserDataUpdate(resourceChanges);

                analyticsService.EconomyTransaction("Card Fusion", cardDataUpdate.CardId, "Upgrade Screen", resourceData);
            });






            IWindowService windowService = ServiceLocator.Service<IWindowService>.Instance;

            windowService.OnFocusWindowChangedEvent += OnWindowFocusChanged;
            windowService.OnShowWindowEvent += OnWindowShow;

            var shopWindow = windowService.GetWindow<ShopWindow>();
            shopWindow.OnShopTabChangedEvent += OnShopTabChanged;

            // Clearing before re-creating keeps a single entry per window if the scene starts
            // again. It also drops Any from the list, so the origin lookup can never resolve to
            // it.
            NavLocation.All.Clear();
            // Locations that no action targets, such as the main menu, still matter: they let
            // OnNavAction find labels for origin windows.
            NavLocation mainMenu = new NavLocation(WindowID.MainMenuWindow, "Main Menu");
            NavLocation matchmaking = new NavLocation(WindowID.MatchmakingWindow, "Matchmaking Window");
            NavLocation campaign = new NavLocation(WindowID.CampaignGroupWindow, "Campaign Window");
            NavLocation collection = new NavLocation(WindowID.CollectionWindow, "Collection Window");
            NavLocation cardInfo = new NavLocation(WindowID.CardInfoWindow, "Upgrade Card Window");
            NavLocation deckManagement = new NavLocation(WindowID.DeckManagementWindow, "Deck Window");
            NavLocation deckCreation = new NavLocation(WindowID.DeckCreationWindow, "Deck Creation Window");
            NavLocation deckEdit = new NavLocation(WindowID.DeckEditWindow, "Deck Edit Window");
            NavLocation quest = new NavLocation(WindowID.QuestWindow, "Quest Window");
            NavLocation shop = new NavLocation(WindowID.ShopWindow, "Shop Window");
            NavLocation options = new NavLocation(WindowID.OptionsWindow, "Options Window");
            NavLocation credits = new NavLocation(WindowID.CreditsWindow, "Credits Window");


            navActions.Clear();

            // Every action accepts any origin, so a transition is reported whenever one of these
            // six windows gains focus from a registered window.
            navActions.AddRange(new[]
                                    {
                                        new NavAction(NavLocation.Any, matchmaking),
                                        new NavAction(NavLocation.Any, collection),
                                        new NavAction(NavLocation.Any, deckManagement),
                                        new NavAction(NavLocation.Any, deckCreation),
                                        new NavAction(NavLocation.Any, deckEdit),
                                        new NavAction(NavLocation.Any, quest),
                                    });
        }

        private void OnWindowShow(IWindow obj)
        {
        }

        private void OnWindowFocusChanged(IWindow origin, IWindow target)
        {
            // A transition is reported only when both the window losing focus and the window
            // gaining focus are known.
            if (origin == null || target == null)
                return;

            OnNavAction(origin.ID, target.ID);
        }


        private void OnShopTabChanged(int newTabIndex)
        {
            // Uses the shop as both origin and target; OnNavAction reports only if an action with
            // that target is registered.
            OnNavAction(WindowID.ShopWindow, WindowID.ShopWindow);
        }


        private void OnGameModeSelected(GameType gameMode)
        {
            OnNavAction(WindowID.BattleModeStartWindow, WindowID.BattleModeStartWindow);
        }


        private void OnNavAction(WindowID origin, WindowID target)
        {
            // Find returns the first match in list order. An action whose origin matches exactly
            // is accepted the same as one with origin Any.
            var action = navActions.Find(na => na.Target.WindowId == target && (na.Origin.WindowId == origin || na.Origin == NavLocation.Any));
            if (action == null)
                return;
            var targetNav = action.Target;
            var originNav = action.Origin;

            // For example, focus moving from the collection window to the quest window matches
            // (Any, quest). The origin then resolves to "Collection Window", giving
            // NavigationAction("Quest Window", null, "Collection Window", "").
            if (originNav == NavLocation.Any)
                originNav = NavLocation.All.Find(nl =>  nl.WindowId == origin);

            // No report is sent when the origin window has no registered location.
            if (originNav == null)
                return;


            var analyticsService = ServiceLocator.Service<KongAnalyticsService>.Instance;
            analyticsService.NavigationAction(targetNav.Label, action.SubPanel, originNav.Label, string.Empty);



        }


        


    }
}

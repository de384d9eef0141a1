using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Quest;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.UI.Visualizers;
using Promises;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Mirage.Tests
{
    /// <summary>What the quest window offers, through the window and the client's quest service.</summary>
    public class QuestTests
    {
        private static QuestService Quests => Service<QuestService>.Instance;

        /// <summary>Makes the request and waits until the service has rebuilt its quests from the reply.</summary>
        private static void Updated(Action request)
        {
            bool updated = false;
            Action onUpdate = () => updated = true;
            Quests.QuestDataUpdated += onUpdate;
            request();
            Assert.True(GameSession.RunUntil(() => updated));
            Quests.QuestDataUpdated -= onUpdate;
        }

        /// <summary>Brings an open quest to its target with the client's cheat (QUEST_GET carries the progress) and claims it in the quest window; gives its slot.</summary>
        private static int Complete()
        {
            GameSession.MenuUsable();
            QuestData quest = Quests.GetQuests().First(q => q != null && !q.Granted);
            int index = Quests.GetQuests().IndexOf(quest);
            Quests.CheatQuest(quest);
            Assert.True(GameSession.RunUntil(() => quest.Progress >= quest.Target));
            // The main menu's quest button opens the quest window, which shows a claim button on a finished quest.
            Assert.True(GameSession.Click(GameSession.Windows + "MainMenuWindow/questButton"));
            Button claim = null;
            Assert.True(GameSession.RunUntil(() => (claim = GameSession.Find(GameSession.Windows + "QuestWindow/questLayout")?.GetComponentsInChildren<QuestVisualizer>()
                .FirstOrDefault(shown => shown.Item?.Title == quest.Title)?.GetComponentsInChildren<Button>().FirstOrDefault(b => b.name == "claimButton" && b.IsInteractable())) != null));
            Updated(() => claim.OnPointerClick(new PointerEventData(EventSystem.current)));
            return index;
        }

        [Fact]
        public void CompletedQuestIsGrantedWithItsReward()
        {
            GameSession.Ready();
            Dictionary<string, int> before = new[] { "soft", "hard", "wildcard" }.ToDictionary(r => r, r => Service<IResourceService>.Instance.GetAmount(r));

            int index = Complete();

            Assert.True(Quests.GetQuests()[index].Granted);
            Assert.Contains(before, r => Service<IResourceService>.Instance.GetAmount(r.Key) > r.Value);
            // Past the reward, the claimed quest's row shows none of an open quest's texts.
            GameSession.RewardsSeen();
            Assert.True(GameSession.RunUntil(() => GameSession.Find(GameSession.Windows + "QuestWindow/questLayout")?.GetComponentsInChildren<QuestVisualizer>() is QuestVisualizer[] rows
                && rows.Any(shown => shown.Item?.Granted == true) && rows.Where(shown => shown.Item?.Granted == true).All(shown => shown.GetComponentsInChildren<TextMeshProUGUI>().All(text => text.name == "timerText"))));
        }

        [Fact]
        public void CancelledQuestIsReplacedAndNoMoreCanBeCancelled()
        {
            GameSession.MenuUsable();
            QuestData quest = Quests.GetQuests().FirstOrDefault(q => q != null && q.CanCancel && !q.Granted);
            Assert.NotNull(quest);
            int index = Quests.GetQuests().IndexOf(quest);

            // The quest's cancel button shows while an ad can be watched; the popup's button plays it, and the quest is cancelled once it was watched.
            Service<IWindowService>.Instance.Open(WindowID.QuestWindow);
            Button cancel = null;
            Assert.True(GameSession.RunUntil(() => (cancel = GameSession.Find(GameSession.Windows + "QuestWindow/questLayout")?.GetComponentsInChildren<QuestVisualizer>()
                .FirstOrDefault(shown => shown.Item?.Title == quest.Title)?.GetComponentsInChildren<Button>().FirstOrDefault(b => b.name == "cancelButton")) != null));
            Updated(() => { cancel.OnPointerClick(new PointerEventData(EventSystem.current)); Assert.True(GameSession.ConfirmPopup()); });

            Assert.NotEqual(quest.Title, Quests.GetQuests()[index].Title);
            Assert.DoesNotContain(Quests.GetQuests(), q => q != null && q.CanCancel);
        }

        [Fact]
        public void RefreshReplacesGrantedQuests()
        {
            GameSession.Ready();
            int index = Complete();
            string granted = Quests.GetQuests()[index].Title;

            IPromise<List<QuestDataUpdate>> refresh = Quests.RefreshQuests();

            Assert.Equal(PromiseState.Resolved, GameSession.Settle(refresh));
            Assert.Equal(3, Quests.GetQuests().Count(q => q != null));
            Assert.False(Quests.GetQuests()[index].Granted);
            Assert.NotEqual(granted, Quests.GetQuests()[index].Title);
        }
    }
}

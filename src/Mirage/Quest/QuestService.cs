/*
 * Keeps the player's quest slots. They are built from startup data and replaced in full whenever
 * the server sends a quest list after a completion, cancellation or refresh. Slots are addressed
 * by index both locally and in the complete, cancel and cheat messages, and the list is padded
 * with nulls to at least three slots. Progress arrays from the server are written into the slots
 * by position. Initialize must run before any server quest list is applied, because updates look
 * up quest config by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Timers;
using UnityEngine;

namespace Pelsara.Mirage.Quest
{
    public class QuestService : IOnRegister
    {
        /// <summary>
        /// PlayerPrefs key for the open-quest count last saved by UpdateLocalQuestCount.
        /// HasNewQuest compares against it.
        /// </summary>
        private const string QUESTS_AVAILABLE = "QUESTS_AVAILABLE";

        public Action QuestDataUpdated;

        private int questsComplete;
        private int totalQuests;
        private DateTime resetTime;

        /// <summary>
        /// Slot list whose positions match the indices sent to the server. Empty slots hold null.
        /// </summary>
        private readonly List<QuestData> questData = new List<QuestData>();

        private Dictionary<string, QuestConfigData> questInfo;

        private ServiceReference<MultiplayerService> multiplayerService;
        private ServiceReference<TimerService> timerService;


        public IEnumerable<QuestData> QuestData => questData.AsReadOnly();


        public bool HasNotification
        {
            // True when a quest can be completed, when there are more open quests than the stored
            // count, or when the quest reset time has passed.
            get { return HasCompletableQuest() || HasNewQuest() || resetTime < timerService.Reference.CurrentServerTime; }
        }

        void IOnRegister.OnRegister()
        {
            MultiplayerService multiplayerService = this.multiplayerService.Reference;

            // Completion and cancellation replies carry the full quest list. Progression messages
            // go to OnMatchComplete, which also asks for the list again.
            multiplayerService.GetListener<QuestCompleteListener>().AddCallback(OnQuestCompleted);
            multiplayerService.GetListener<QuestCancelListener>().AddCallback(OnQuestCancelled);
            multiplayerService.GetListener<QuestProgressionListener>().AddCallback(OnMatchComplete);
            multiplayerService.GetListener<QuestGetListener>().AddCallback(OnQuestProgression);
        }

        public void Initialize(ServerStartupData serverData)
        {
            questInfo = serverData.QuestConfig;
            // Defaults to 0 when nothing was saved, so any open quest then counts as new.
            totalQuests = PlayerPrefs.GetInt(QUESTS_AVAILABLE, 0);

            resetTime = serverData.TimerConfig.questReset.FromUnixTimestamp();
            questData.Clear();
            for (int i = 0; i < serverData.UserQuests.Length; i++)
            {
                QuestUserData userQuest = QuestUserData.CreateFromArray(serverData.UserQuests[i]);
                // Quests with no config entry are skipped without leaving a null in their place,
                // so later quests move to lower indices.
                if (!questInfo.ContainsKey(userQuest.questId))
                    continue;

                QuestConfigData info = questInfo[userQuest.questId];

                questData.Add(new QuestData(info, userQuest));
            }

            FillEmptyQuestSlots();
        }

        public Promises.IPromise<List<QuestDataUpdate>> RefreshQuests()
        {
            // The one-shot listener is set up before the request is sent, so the reply cannot
            // arrive unheard. The received list replaces the local slots and is also passed on
            // through the returned promise.
            var promise = multiplayerService.Reference.ListenOnce<QuestRefreshListener, List<QuestDataUpdate>>().Then(
                QuestDataUpdate => { OnQuestCompleted(QuestDataUpdate); });

            multiplayerService.Reference.SendQuestRefresh();

            return promise;
        }

        public IList<QuestData> GetQuests()
        {
            return questData.AsReadOnly();
        }

        /// <summary>
        /// This is not a full sort: each quest is placed relative to the current front item only.
        /// It needs at least one slot, since questData[0] is read directly. Example with [normal A,
        /// heroic H, granted G]: start with [A]. H is heroic and A is not unique, so H goes to
        /// index 0, giving [H, A]. G is granted and goes to the end, giving [H, A, G].
        /// </summary>
        public List<QuestData> GetOrderedQuests()
        {
            //We have to use a manual sort because it is possible for a null element to be in the middle of the list
            List<QuestData> orderedQuests = new List<QuestData>();

            QuestData lastQuest = questData[0];
            QuestData firstQuest = questData[0];
            orderedQuests.Add(lastQuest);

            // Computed once: 1 when the first slot holds a quest, 0 when it is null. Plain quests
            // are always inserted at this index.
            int afterUniqueIndex = orderedQuests.Count - (firstQuest != null ? 0 : 1);

            //Skip the first element as we've already made comparison on it
            for (int i = 1; i < questData.Count; i++)
            {
                QuestData currentQuest = questData[i];

                if (currentQuest == null || currentQuest.Granted)
                {
                    // Null and granted entries go to the back.
                    orderedQuests.Add(currentQuest);
                }
                else if (currentQuest.IsUnique || lastQuest == null || lastQuest.Granted)
                {
                    // Unique quests go to the front. So does any quest when the current front is
                    // empty or already granted.
                    orderedQuests.Insert(0, currentQuest);
                }
                else if (currentQuest.IsHeroic)
                {
                    // A heroic quest goes right after a unique quest at the front, or to the front
                    // otherwise.
                    orderedQuests.Insert(!lastQuest.IsUnique ? 0 : 1, currentQuest);
                }
                else
                {
                    orderedQuests.Insert(afterUniqueIndex, currentQuest);
                }

                // lastQuest tracks the front of the result for the next comparison. firstQuest is
                // refreshed to the back.
                lastQuest = orderedQuests[0];
                firstQuest = orderedQuests[orderedQuests.Count - 1];
            }

            return orderedQuests;
        }

        private bool HasNewQuest()
        {
            int availableQuests = questData.Count(qd => qd != null && !qd.Granted);

            // Example: with a stored count of 2 and three open quests, this is true.
            bool hasNewQuest = availableQuests > totalQuests;
            return hasNewQuest;
        }

        private bool HasCompletableQuest()
        {
            // A quest is completable when it is present, not yet granted, and its progress has
            // reached its target.
            return questData.Any(qd => qd != null && !qd.Granted && !(qd.Progress < qd.Target));
        }

        public TimeSpan GetResetTimespan()
        {
            // Negative once the reset time has passed.
            return resetTime - timerService.Reference.CurrentServerTime;
        }

        private void OnMatchComplete(int[] obj)
        {
            OnQuestProgression(obj);
            // After applying the progress, asks the server for the quest list.
            multiplayerService.Reference.SendQuestGet();
        }

        private void OnQuestProgression(int[] obj)
        {
            for (int i = 0; i < obj.Length; i++)
            {
                // Values past the end of the slot list, or for empty slots, are ignored.
                if (i < questData.Count && questData[i] != null)
                {
                    questData[i].Progress = obj[i];
                }
            }
        }

        /// <summary>
        /// Only pads up to three; longer lists are left as they are.
        /// </summary>
        private void FillEmptyQuestSlots()
        {
            //Fill up empty quest slots
            for (int i = questData.Count; i < 3; i++)
            {
                questData.Add(null);
            }
        }

        private void OnQuestCompleted(List<QuestDataUpdate> questData)
        {
            UpdateQuests(questData);
        }

        private void OnQuestCancelled(List<QuestDataUpdate> questData)
        {
            UpdateQuests(questData);
        }

        private void UpdateQuests(List<QuestDataUpdate> questDataUpdate)
        {
            // Replaces every slot, so quests missing from the update disappear.
            this.questData.Clear();

            for (int i = 0; i < questDataUpdate.Count; i++)
            {
                QuestDataUpdate data = questDataUpdate[i];

                // resetTime only moves forward, and each quest gets the latest value seen so far.
                // With updates carrying T1 and then a later T2, the first quest gets T1 (if later
                // than the stored time) and the second gets T2.
                if (data.ResetTime >= resetTime)
                    resetTime = data.ResetTime;

                // Unlike Initialize, an id missing from questInfo is not skipped; the dictionary
                // indexer throws.
                QuestData questData = new QuestData(questInfo[data.QuestId], new QuestUserData());
                questData.Progress = data.QuestProgress;
                questData.CanCancel = data.CanCancel;
                questData.Granted = data.GrantedRewards;
                questData.ResetTime = resetTime;

                this.questData.Add(questData);
            }

            FillEmptyQuestSlots();

            // Fired after padding, so listeners see at least three slots.
            QuestDataUpdated.Dispatch();
        }

        public void CheatQuest(QuestData item)
        {
            multiplayerService.Reference.SendAddQuestProgress(questData.IndexOf(item));
        }

        public void CompleteQuest(QuestData quest)
        {
            CompleteQuest(questData.IndexOf(quest));
        }

        public void CompleteQuest(int questIndex)
        {
            // The title is read before sending, so the analytics callback does not depend on what
            // the slot holds when the reward arrives.
            var questTitle = questData[questIndex].Title;

            // Declared as null first so the lambda can refer to itself and remove itself after the
            // first reward message.
            Action<UserDataUpdate> questCompletedCallback = null;
            questCompletedCallback = userDataUpdate =>
            {
                multiplayerService.Reference.GetListener<QuestRewardListener>().RemoveCallback(questCompletedCallback);
                KongAnalyticsService analyticsService = Service<KongAnalyticsService>.Instance;
                analyticsService.EconomyTransaction("Quest Completion", questTitle, "Quest Screen", userDataUpdate);
            };
            // Registered before the request is sent, so the reward reply is not missed.
            multiplayerService.Reference.GetListener<QuestRewardListener>().AddCallback(questCompletedCallback);

            multiplayerService.Reference.SendCompleteQuest(questIndex);
        }

        public void CancelQuest(QuestData quest)
        {
            CancelQuest(questData.IndexOf(quest));
        }

        public void CancelQuest(int questIndex)
        {
            multiplayerService.Reference.SendCancelQuest(questIndex);
        }

        /// <summary>
        /// Saves the current open-quest count as the baseline, so HasNewQuest stays false until
        /// more open quests appear.
        /// </summary>
        public void UpdateLocalQuestCount()
        {
            int count = 0;
            for (int i = 0; i < questData.Count; i++)
            {
                if (questData[i] == null || questData[i].Granted)
                    continue;

                ++count;
            }
            totalQuests = count;
            PlayerPrefs.SetInt(QUESTS_AVAILABLE, count);
        }
    }
}

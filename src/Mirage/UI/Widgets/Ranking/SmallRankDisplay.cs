/*
 * Shows the player's current rank as a number, plus a bar of trophy slots for progress towards the
 * next rank. It refreshes when its window shows, and while shown, whenever the ranking service
 * reports a rank reset or the user's rank changes. OnWindowHide removes the same handlers, so show
 * and hide must stay paired to avoid duplicate subscriptions.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Ranking
{
    public class SmallRankDisplay : MonoBehaviour, IOnWindowShow, IOnWindowHide
    {
        [SerializeField] private GameObject trophyBar;
        [SerializeField] private TextMeshProUGUI rankDisplay;

        private ServiceReference<UserDataService> userData = new ServiceReference<UserDataService>();
        private ServiceReference<IRankingService> rankingService = new ServiceReference<IRankingService>();

        public void OnWindowShow()
        {
            Display();
            rankingService.Reference.OnRankResetEvent += Display;
            userData.Reference.UserData.OnRankChanged += OnRankChanged;
        }

        public void OnWindowHide()
        {
            rankingService.Reference.OnRankResetEvent -= Display;
            userData.Reference.UserData.OnRankChanged -= OnRankChanged;
        }

        private void OnRankChanged(int newRank)
        {
            Display();
        }

        private void Display()
        {
            var trophyCount = userData.Reference.UserData.TrophyCount;

            var currentRank = rankingService.Reference.GetRankForTrophyCount(trophyCount);

            rankDisplay.text = currentRank.ToString();

            int trophiesForCurrentRank = rankingService.Reference.GetMinTrophiesForRank(currentRank);
            // The next rank is currentRank - 1, so lower numbers are higher ranks. A result of -1
            // means there is no next rank, and the bar is left as it was.
            var nextTrophies = rankingService.Reference.GetMinTrophiesForRank(currentRank - 1);

            if (nextTrophies == -1)
                return;

            // For example, with 10 trophies needed for the current rank, 15 for the next and 12
            // owned, the bar needs 5 slots and 2 of them are filled.
            int numTrophies = nextTrophies - trophiesForCurrentRank;
            int currentTrophyCount = trophyCount - trophiesForCurrentRank;

            if (trophyBar.transform.childCount < numTrophies)
            {
                // New slots are clones of the first child, so the bar must always keep at least
                // one child as a template. Slots are only added, never destroyed.
                var template = trophyBar.transform.GetChild(0);
                int missingTrophies = numTrophies - trophyBar.transform.childCount;

                for (int i = 0; i < missingTrophies; i++)
                {
                    var newTrophy = Object.Instantiate(template);
                    newTrophy.SetParent(trophyBar.transform, false);
                    newTrophy.transform.localScale = Vector3.one;
                }
            }

            for (int i = 0; i < trophyBar.transform.childCount; ++i)
            {
                // Slots past numTrophies are hidden, and each slot's first child is shown only for
                // trophies already earned.
                trophyBar.transform.GetChild(i).gameObject.SetActive(numTrophies > i);
                trophyBar.transform.GetChild(i).GetChild(0).gameObject.SetActive(currentTrophyCount > i);
            }
        }
    }
}

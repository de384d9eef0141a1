/*
 * Pops up a scrolling list of rank rewards with bracket dividers placed among the entries, plus
 * the rank reset timer and the player's bonus stars. On show it plays an entry animation and
 * creates any dividers still needed. It then fills the layout from the ranking service's reward
 * list and moves each divider to its place. The window listens for OnRankResetEvent only between
 * show and hide. On that event it scrolls the content back to the top and rebuilds the list and
 * dividers.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.UI.Widgets.Generic;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
    public class RankRewardsPopupWindow : Window, IOnWindowInitialized, IOnWindowShow, IOnWindowHide
    {
        [SerializeField]
        Button backButton;

        [SerializeField]
        LayoutGroup layoutGroup;

        [SerializeField]
        ScrollRect scrollRect;

        [SerializeField]
        RankRewardVisualizer rewardVisualizer;

        [SerializeField]
        GameObject dividerPrefab;

        [SerializeField]
        TextMeshProUGUI starsText;

        [SerializeField]
        GameObject starsObject;

        [SerializeField]
        TimerDisplay timerDisplay;

        [SerializeField]
        string bonusStarsTemplate;

        ServiceReference<IRankingService> rankingService = new ServiceReference<IRankingService>();

        ServiceReference<UserDataService> userDataService = new ServiceReference<UserDataService>();

        ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();

        /// <summary>
        /// Divider transforms, one per entry in BracketList. They are reused across shows:
        /// OnWindowShow only adds them, never removes them.
        /// </summary>
        List<Transform> brackets = new List<Transform>();

        public void OnWindowInitialized(Window window)
        {
            backButton.onClick.AddListener(OnBackButtonClicked);
        }

        private void OnBackButtonClicked()
        {
            Close();
        }

        public void OnWindowShow()
        {
            Display();

            // Creates only the missing dividers, so showing the window again does not duplicate
            // them.
            while (brackets.Count < rankingService.Reference.BracketList.Count)
            {
                GameObject divider = GameObject.Instantiate(dividerPrefab);
                divider.transform.SetParent(layoutGroup.transform, false);
                brackets.Add(divider.transform);
            }

            layoutGroup.Populate<KeyValuePair<int, RewardCollection>, RankRewardVisualizer>(rankingService.Reference.GetRewardList(), rewardVisualizer.gameObject);
            // Must run after Populate, since divider positions depend on the layout's current
            // child count.
            UpdateBrackets();

            timerDisplay.Initialize(rankingService.Reference.ResetTime);
            starsObject.gameObject.SetActive(userDataService.Reference.UserData.BonusTrophies > 0);
            // bonusStarsTemplate is a localization key, and its localized text is used as the
            // format string for the count.
            starsText.text = string.Format(localization.Reference.GetString(bonusStarsTemplate), userDataService.Reference.UserData.BonusTrophies);

            rankingService.Reference.OnRankResetEvent += Reset;
        }

        void UpdateBrackets()
        {
            // Each divider goes to sibling index childCount - rank, because the - i and + i
            // cancel. Example: with 10 children (childCount 9), a bracket whose trophy threshold
            // maps to rank 3 lands at index 6.
            for (int i = 0; i < brackets.Count; i++)
            {
                int siblingIndex = rankingService.Reference.GetRankForTrophyCount(rankingService.Reference.BracketList[i]);
                int childCount = layoutGroup.transform.childCount - 1;
                siblingIndex = childCount - i - siblingIndex;
                brackets[i].SetSiblingIndex(siblingIndex + i);
            }
        }
        
        public void OnWindowHide()
        {
            rankingService.Reference.OnRankResetEvent -= Reset;
        }

        private void Reset()
        {
            RectTransform rectTransform = layoutGroup.GetComponent<RectTransform>();
            // The tween time grows with the distance to scroll: a local y of 1000 takes 0.5
            // seconds to return to 0.
            rectTransform.DOLocalMoveY(0f, rectTransform.localPosition.y / 2000f);
            layoutGroup.Populate<KeyValuePair<int, RewardCollection>, RankRewardVisualizer>(rankingService.Reference.GetRewardList(), rewardVisualizer.gameObject);
            UpdateBrackets();
        }

        void Display()
        {
            // Scrolling stays off until the slide-in tween completes, so the content is not
            // dragged mid-animation.
            scrollRect.enabled = false;

            RectTransform thisTransform = GetComponent<RectTransform>();
            // From() makes the tweens start from the given values. The window rises from 5 units
            // below its position over 0.35s, and after a 0.1s delay it scales up from zero with an
            // OutBack overshoot.
            thisTransform.DOMove(transform.position + Vector3.up * -5f, 0.35f).From().OnComplete(() =>
            {
                scrollRect.enabled = true;
            });
            thisTransform.DOScale(Vector2.zero, 0.25f).SetEase(Ease.OutBack).SetDelay(0.1f).From();
        }
    }
}

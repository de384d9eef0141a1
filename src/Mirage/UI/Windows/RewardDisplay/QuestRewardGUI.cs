/*
 * Shows quest progress rewards: a layout group is filled with one visualizer per quest reward, and
 * the visualizers are revealed in turn, each fading and scaling in before its progress animates.
 * While one animates, a press on continue skips its sequence through SkipProgressSequence, which
 * finds it through the shared currentIndex. After user input, all of them fade out and slide down
 * together. HideEnumerator does nothing, because the exit happens at the end of ShowEnumerator.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Quest;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Visualizers;
using Promises;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    public class QuestRewardGUI : BaseRewardGUI
    {
        [SerializeField] private QuestRewardVisualizer visualizer;
        [SerializeField] private LayoutGroup visualizerGroup;

        private QuestRewardList reward;

        private ServiceReference<VisualsManager> visualsManager;
        private ServiceReference<QuestService> questService;

        private List<QuestRewardVisualizer> visualizers;
        /// <summary>
        /// Index of the visualizer being revealed, shared with SkipProgressSequence.
        /// </summary>
        private int currentIndex;

        public override void Setup(Pelsara.Mirage.Rewards.Reward currentReward)
        {
            this.reward = (Pelsara.Mirage.Rewards.QuestRewardList)currentReward;
        }

        public override IEnumerator ShowEnumerator()
        {
            this.visualizers =
                this.visualizerGroup.Populate<QuestReward, QuestRewardVisualizer>(reward.QuestRewards.ToList(), this.visualizer.gameObject, null, true);

            // All start hidden, so each appears only on its turn.
            for (var i = 0; i < visualizers.Count; i++)
                visualizers[i].gameObject.SetActive(false);

            // to be able to skip
            for (currentIndex = 0; currentIndex < visualizers.Count; currentIndex++)
            {
                var visualizer = visualizers[currentIndex];
                visualizer.gameObject.SetActive(true);

                var visualizerCanvasGroup = visualizer.GetComponent<CanvasGroup>();
                visualizerCanvasGroup.alpha = 0f;

                visualizer.Reset();
                visualizer.Initialize(reward.QuestRewards[currentIndex]);
                visualizer.Display();

                // The skip handler is attached only for this visualizer's animation and detached
                // afterward, so a press skips only the one in progress.
                continueButton.onPointerDown += SkipProgressSequence;
                visualizerCanvasGroup.DOFade(1f, 0.5f);
                // From() makes the scale grow from zero to its current value, with OutBack giving
                // a slight overshoot.
                visualizerCanvasGroup.transform.DOScale(Vector3.zero, 0.6f).SetEase(Ease.OutBack).From();
                // Lets the 0.5 s fade finish before progress starts animating.
                yield return new WaitForSeconds(0.5f);
                yield return visualizer.AnimateProgress();
                continueButton.onPointerDown -= SkipProgressSequence;
            }

            yield return WaitForUserInput();

            // The tweens are started without waiting, so every visualizer fades over 0.3 s and
            // drops 100 units over 0.5 s at the same time; the final 0.5 s wait covers both.
            for (currentIndex = 0; currentIndex < visualizers.Count; currentIndex++)
            {
                var visualizerCanvasGroup = visualizers[currentIndex].GetComponent<CanvasGroup>();

                visualizerCanvasGroup.DOFade(0f, 0.3f);
                visualizerCanvasGroup.transform.DOLocalMoveY(visualizerCanvasGroup.transform.localPosition.y - 100f, 0.5f);
            }

            yield return new WaitForSeconds(0.5f);
        }

        /// <summary>
        /// Unsubscribes itself so one press skips once; the later removal in ShowEnumerator then
        /// has no effect.
        /// </summary>
        private void SkipProgressSequence()
        {
            this.visualizers[currentIndex].SkipSequence();
            continueButton.onPointerDown -= SkipProgressSequence;
        }

        public override IEnumerator HideEnumerator()
        {
            yield break;
        }
    }
}

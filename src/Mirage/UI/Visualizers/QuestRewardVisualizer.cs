/*
 * Shows a quest's localized title and description, its progress as text and a fill bar, a heroic,
 * unique or normal style, and its rewards through a nested visualizer. AnimateProgress is a
 * coroutine that builds a DOTween sequence of roughly ten steps. Each step fills the bar, punches
 * the text, updates it and plays a sound. SkipSequence can jump that sequence to its end.
 * Initialize and Reset are passed on to the reward visualizer, and Display shows it.
 */
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Quest;
using Pelsara.Mirage.Rewards;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class QuestRewardVisualizer : DataVisualizer<QuestReward>
    {
        private ServiceReference<QuestService> questService;
        private ServiceReference<ILocalizationService> localization;
        private ServiceReference<KongAnalyticsService> analyticsService;

        /// <summary>
        /// The quest data is taken from the item in OnInitialize, so Display and the animation need
        /// Initialize to have run first.
        /// </summary>
        private QuestData questData;
        /// <summary>
        /// Set only while AnimateProgress runs, and cleared when it finishes, so SkipSequence does
        /// nothing otherwise.
        /// </summary>
        private Sequence sequence;

        [SerializeField]
        private TextMeshProUGUI title;

        [SerializeField]
        private TextMeshProUGUI description;

        [SerializeField]
        private TextMeshProUGUI progressText;

        [SerializeField]
        private Image progressBar;

        [SerializeField]
        private RewardCollectionVisualizer rewardVisualizer;

        [SerializeField]
        private GameObject activeObjects;

        [SerializeField]
        private GameObject heroicVisuals;

        [SerializeField]
        private GameObject normalVisuals;

        [SerializeField]
        private GameObject uniqueVisuals;

        [SerializeField]
        private AudioGroup progressSound;

        protected override void OnInitialize(QuestReward item)
        {
            questData = item.QuestData;

            rewardVisualizer.Initialize(questData.Rewards);
        }

        protected override void OnReset()
        {
            rewardVisualizer.Reset();
        }

        protected override void OnDisplay()
        {
            // Title and description keys are upper-cased before lookup, and the description is
            // formatted with the target as {0}.
            title.text = localization.Reference.GetString(questData.Title.ToUpper());
            description.text = string.Format(localization.Reference.GetString(questData.Description.ToUpper()), questData.Target);
            progressText.text = string.Format("{0} / {1}", Item.CurrentProgress, questData.Target);
            // Example: progress 3 with target 10 fills 0.3 of the bar.
            progressBar.fillAmount = (float)Item.CurrentProgress / (float)questData.Target;

            heroicVisuals.SetActive(questData.IsHeroic);
            // Normal visuals appear only when the quest is neither heroic nor unique. A quest that
            // is both shows the heroic and the unique visuals together.
            normalVisuals.SetActive(!questData.IsHeroic && !questData.IsUnique);
            uniqueVisuals.SetActive(questData.IsUnique);

            rewardVisualizer.Display();
        }

        public void SkipSequence()
        {
            if (sequence != null)
                sequence.Complete();
        }

        public IEnumerator AnimateProgress()
        {
            // Example: gaining 25 gives a step size of ceil(2.5) = 3 and an interval of 3 / 25 +
            // 0.05 = 0.17 s. The loop then runs for i = 0, 3, …, 24, so there are 9 steps starting
            // at 0, 0.17, …, 1.36 s.
            int stepSize = Mathf.CeilToInt(Item.ProgressGained * 0.1f);
            float duration = 1f;
            // Gaining 0 makes interval not a number, but the loop does not run. The extra 0.05 s makes
            // each step overlap the next a little.
            float interval = duration * stepSize / Item.ProgressGained;
            interval += 0.05f;

            sequence = DOTween.Sequence();

            for (int i = 0; i < Item.ProgressGained; i += stepSize)
            {
                // Each step's value is capped at NewProgress. Example: current 10 and new 35 give
                // 13 at i = 0 but min(37, 35) = 35 at i = 24.
                int progressToSet = Mathf.Min(Item.CurrentProgress + i + stepSize, Item.NewProgress);
                // i / stepSize is integer division, which gives the step index 0, 1, 2 … that is
                // multiplied by the interval to get the start time.
                UpdateProgress(interval * (i / stepSize), progressToSet, interval);
            }

            sequence.Play();

            yield return sequence.WaitForCompletion();

            sequence = null;
        }

        private void UpdateProgress(float start, int progress, float duration)
        {
            // All three inserts share the same start, so the bar fill, the text punch and the text
            // change with its sound begin together. The label jumps to the step's value while the
            // bar tweens towards it.
            sequence.Insert(start, progressBar.DOFillAmount((float)progress / (float)questData.Target, duration));

            sequence.Insert(start, progressText.transform.DOPunchScale(Vector3.one * 0.2f, duration, 2, 0.3f));

            sequence.InsertCallback(start, () =>
            {
                progressText.text = string.Format("{0} / {1}", progress, questData.Target);

                PlayProgressSound();
            });
        }

        private void PlayProgressSound()
        {
            progressSound.PlayRandom();
        }
    }
}

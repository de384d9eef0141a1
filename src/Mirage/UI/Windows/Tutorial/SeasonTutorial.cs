/*
 * Shows a season-change tutorial as a chain of timed steps, offered while the ranking service
 * reports a season change. With bonus trophies it runs the bonus stars step and then its
 * explanation; without them it runs the single new season step. Each step fades in over 0.4
 * seconds and waits 0.5 seconds before accepting a tap. A tap records the step and fades it out;
 * 0.1 seconds later the next step starts or the tutorial ends, which destroys this object after a
 * delay.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.UI.Windows;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Tutorial
{
    public class SeasonTutorial : TutorialBase, IOnBackButtonPressed
    {
        [SerializeField]
        private string tutorialId;

        [SerializeField]
        private TutorialStep newSeasonStep;

        [SerializeField]
        private TutorialStep bonusStarsStep;

        [SerializeField]
        private TutorialStep bonusStarsExplained;

        protected TutorialWindow tutorialWidgets;

        protected override string TutorialId
        {
            get
            {
                return tutorialId;
            }
        }

        public override bool IsAvailable
        {
            get
            {
                return rankingService.Reference.SeasonHasChanged();
            }
        }

        private ServiceReference<IRankingService> rankingService = new ServiceReference<IRankingService>();
        private ServiceReference<UserDataService> userData = new ServiceReference<UserDataService>();
        private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();

        /// <summary>
        /// Cached once here; every tap prompt below goes through this window.
        /// </summary>
        private void Awake()
        {
            // cache widgets as soon as possible
            tutorialWidgets = windowService.Reference.GetWindow<TutorialWindow>();
        }

        /// <summary>
        /// Alpha is reset to 0 before fading, so calling this on a step that is already visible
        /// replays the fade.
        /// </summary>
        private void FadeStepIn(TutorialStep step)
        {
            step.canvasGroup.gameObject.SetActive(true);
            step.canvasGroup.alpha = 0;
            step.canvasGroup.DOFade(1, 0.4f);
        }

        /// <summary>
        /// The object is deactivated only once the fade completes.
        /// </summary>
        private void FadeStepOut(TutorialStep step)
        {
            step.canvasGroup.DOFade(0, 0.4f).OnComplete(() =>
            {
                step.canvasGroup.gameObject.SetActive(false);
            });
        }

        protected override void OnTutorialStarted()
        {
            // Runs before the branch, so it happens whichever path is taken.
            rankingService.Reference.UpdateStoredSeasonReset();

            // Any positive bonus trophy count takes the bonus path.
            if(userData.Reference.UserData.BonusTrophies > 0)
            {
                FadeStepIn(bonusStarsStep);
                Routine.WaitForSeconds(0.5f, StartBonusStars);
            }
            else
            {
                FadeStepIn(newSeasonStep);
                Routine.WaitForSeconds(0.5f, OnTutorialLoaded);
            }
        }

        private void OnTutorialLoaded()
        {
            tutorialWidgets.TapToContinue(delegate
            {
                EndTutorialStep(newSeasonStep.description, 0, false);
                FadeStepOut(newSeasonStep);

                Routine.WaitForSeconds(0.1f, EndTutorial);
            });
        }

        /// <summary>
        /// OnTutorialStarted has already faded in bonusStarsStep; fading it again here restarts it
        /// from transparent after its text is set to the formatted trophy count.
        /// </summary>
        private void StartBonusStars()
        {
            string message = string.Format(localization.Reference.GetString("ranking_newbonusstars"), userData.Reference.UserData.BonusTrophies);
            bonusStarsStep.textBalloon.Instance.SetDescription(message);

            FadeStepIn(bonusStarsStep);
            Routine.WaitForSeconds(0.5f, OnBonusStarsOpen);
        }

        private void OnBonusStarsOpen()
        {
            tutorialWidgets.TapToContinue(delegate
            {
                EndTutorialStep(bonusStarsStep.description, 0, false);
                FadeStepOut(bonusStarsStep);
                Routine.WaitForSeconds(0.1f, StartBonusStarExplanation);
            });
        }

        private void StartBonusStarExplanation()
        {
            FadeStepIn(bonusStarsExplained);
            Routine.WaitForSeconds(0.5f, OnBonusStarsExplanation);
        }

        private void OnBonusStarsExplanation()
        {
            tutorialWidgets.TapToContinue(delegate
            {
                EndTutorialStep(bonusStarsExplained.description, 0, false);

                FadeStepOut(bonusStarsExplained);
                Routine.WaitForSeconds(0.1f, EndTutorial);
            });
        }

        protected override void OnTutorialEnded()
        {
            // Don't destroy if our game object is already gone
            if (this.gameObject == null)
            {
                return;
            }

            // The 0.6-second delay outlasts the 0.4-second fade-out, which began 0.1 seconds
            // before EndTutorial, so the last step finishes fading before the object is destroyed.
            Destroy(this.gameObject, 0.6f);
        }

        public void OnBackButtonPressed()
        {
            //Disabling back button, otherwise the device back button could cause issues while in the middle of a FTUE.
        }
    }
}

/*
 * Shared base for the stage tutorials. It supplies the tutorial id and looks up the TutorialWindow
 * that subclasses use as tutorialWidgets. While a tutorial runs it sets the done button and card
 * bin from serialized flags, and sets both back to enabled when the tutorial ends.
 */
using UnityEngine;
using Pelsara.Framework.UserInterface;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.UI.Windows.Gameplay;
using Pelsara.Mirage.Analytics;
namespace Pelsara.Mirage.UI.Windows.Tutorial
{
    public class StageTutorial : TutorialBase
    {
        [SerializeField]
        private string tutorialId;
        protected override string TutorialId { get { return tutorialId; } }
        [SerializeField]
        private string stageID;
        public string StageID { get { return stageID; } }
        [SerializeField]
        private bool disableDoneButtonWhenActionsLeft = true;

        [SerializeField]
        private bool refreshCardEnabled;

        private ServiceReference<IWindowService> windowManager;
        protected TutorialWindow tutorialWidgets;
        private ServiceReference<PlayerCardVisualsController> playerCardController;
        private ServiceReference<KongAnalyticsService> analyticsService;
        private void Awake()
        {
            // Filled in Awake. Subclass steps call tutorialWidgets, so this must have run before
            // they do.
            tutorialWidgets = windowManager.Reference.GetWindow<TutorialWindow>() as TutorialWindow;
        }

        protected override void OnTutorialStarted()
        {
            // With the default disableDoneButtonWhenActionsLeft of true, ShowButtonWhenActionsLeft
            // becomes false. OnTutorialEnded sets it back to true.
            DoneButtonController.instance.ShowButtonWhenActionsLeft = !disableDoneButtonWhenActionsLeft;
            playerCardController.Reference.BinController.Enabled = refreshCardEnabled;
        }

        protected override void OnTutorialEnded()
        {
            DoneButtonController.instance.ShowButtonWhenActionsLeft = true;
            playerCardController.Reference.BinController.Enabled = true;
        }

        private void OnBackButtonPressed()
        {
            // Keeps this object active only while the gameplay window has focus.
            this.gameObject.SetActive(windowManager.Reference.FocussedWindow.ID == WindowID.GameplayWindow);
        }
    }
}

/*
 * Base for mode start screens: it shows the selected deck, lets the player pick another, and
 * leaves the start action to subclasses through OnStartButtonClick. Each focus looks up the
 * selected deck again. With a deck, the start button is enabled and the deck is shown; without
 * one, the start button is disabled and only the select-deck button is shown. The select-deck
 * button and a click on the shown deck both open the deck selection popup.
 */
using Pelsara.Mirage.Client;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.Client.Data;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Pelsara.Mirage.UI.Windows
{
    public abstract class ModeStartWindow : Window, IOnWindowInitialized, IOnWindowFocus, IOnWindowShow
    {
        protected ServiceReference<IGameService> gameService= new ServiceReference<IGameService>();
        protected ServiceReference<GameDataService> gameDataService = new ServiceReference<GameDataService>();
        private ServiceReference<IDeckManager> deckManager = new ServiceReference<IDeckManager>();

        [SerializeField] protected TextButtonSubPrefab startButton;
        [SerializeField] private Button selectDeckButton;

        [SerializeField] private DeckButtonVisualizerSubPrefab deckDisplayController;

        [SerializeField] private CanvasGroup canvasGroup; 

        private bool openedDeckPopup;
		
        public virtual void OnWindowInitialized(Window window)
        {
            selectDeckButton.onClick.AddListener(OnSelectDeckButtonClick);
            // Subclasses that override OnWindowInitialized need to call this base method, or the
            // buttons and the deck event stay unwired.
            startButton.Instance.Button.onClick.AddListener(OnStartButtonClick);

            deckDisplayController.Instance.OnDeckSelectedEvent += OnSelectDeckButtonClick;
        }

        public virtual void OnWindowShow()
        {
            if (openedDeckPopup)
            {
                OnSelectDeckButtonClick();
            }

            // Using From() animates from 15 units lower and transparent to the layout position.
            // This uses transform.localPosition with DOLocalMove, so the start point is in the
            // parent's local space.
            transform.DOLocalMove(transform.localPosition + Vector3.up * -15, 0.5f).From().SetEase(Ease.OutBack);
            // The fade runs for 0.3 s, so the window is fully visible before the 0.5 s slide
            // settles.
            canvasGroup.DOFade(0, 0.3f).From();
        }

        public virtual void OnWindowFocus()
        {
            openedDeckPopup = false;
            string selectedDeckID = gameDataService.Reference.SelectedDeckID;
            DeckTemplate deckTemplate = deckManager.Reference.GetDeck(selectedDeckID);

            if (deckTemplate != null)
            {
                SetStartButton(true);
                selectDeckButton.gameObject.SetActive(false);
                deckDisplayController.gameObject.SetActive(true);
                deckDisplayController.Instance.Initialize(deckTemplate);
                deckDisplayController.Instance.Display();
            }
            else
            {
                SetStartButton(false);
                selectDeckButton.gameObject.SetActive(true);
                deckDisplayController.gameObject.SetActive(false);
            }
        }

        protected abstract void OnStartButtonClick();

        /// <summary>
        /// Subclasses may override this to change how enabling or disabling the start button is
        /// shown.
        /// </summary>
        protected virtual void SetStartButton(bool value)
        {
            startButton.Instance.Button.interactable = value;
        }

        /// <summary>
        /// Adapts the deck visualizer's event, which passes the clicked deck, to the popup opener;
        /// the deck itself is not used.
        /// </summary>
        private void OnSelectDeckButtonClick(DeckTemplate deckTemplate)
        {
            OnSelectDeckButtonClick();
        }

        private void OnSelectDeckButtonClick()
        {
            windowService.Reference.Open(WindowID.DeckSelectionPopupWindow);
        }
    }
}

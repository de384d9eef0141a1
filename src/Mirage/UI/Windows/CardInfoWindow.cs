/*
 * Window for one collection card: faction and rarity labels, kingdom icon, a carousel of that
 * card's levels, and card-action panels found among its children. Show gets the window from the
 * window service and opens it with a card, remembering the previously focused window so the back
 * button returns there. While a card action runs, the back button and carousel dragging are
 * disabled and the focused card visual is moved under cardActionTransform. When the action
 * completes, the card is re-read from the collection manager, labels and carousel are redrawn
 * without animation, and the actions are re-initialized. OnWindowInitialized must run before
 * Display or UpdateAvailableAction, because both read cardActionsGUIs.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Gameplay;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.UI.Cursor;
using Pelsara.Mirage.UI.Windows.Collection;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Widgets.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
    public class CardInfoWindow : Window, IOnWindowInitialized, IOnBackButtonPressed
    {
        #region Dependencies

        private ServiceReference<MultiplayerService> multiplayerService;
        private ServiceReference<VisualsManager> visualsManager;
        private ServiceReference<ICardConfigManager> cardConfigManager;
        private ServiceReference<ICardCollectionManager> collectionManager;
        private ServiceReference<IResourceService> resourceService;
        private ServiceReference<ILocalizationService> localization;

        #endregion
        #region Serialized Fields

        [SerializeField]
        private TextButtonSubPrefab backButton;
        [SerializeField]
        private Transform cardHighlightTransform;

        [SerializeField]
        private Transform cardActionTransform;

        [SerializeField]
        private CardInfoCollectionCarousel cardsCarousel;

        [SerializeField]
        private TextMeshProUGUI factionLabel;

        [SerializeField]
        private TextMeshProUGUI rarityLabel;

        [SerializeField]
        private Image kingdomIcon;

        /// <summary>
        /// Localization key whose text is used as a format string; {0} receives the upper-cased
        /// short kingdom name.
        /// </summary>
        [SerializeField]
        private string factionKey;

        /// <summary>
        /// Localization key whose text is used as a format string; {0} receives the colored rarity
        /// name.
        /// </summary>
        [SerializeField]
        private string rarityKey;

        /// <summary>
        /// Applied uniformly to cardHighlightTransform on every Display; with the default of 1.4
        /// the local scale becomes (1.4, 1.4, 1.4).
        /// </summary>
        [SerializeField]
        private float cardSizeMultiplier = 1.4f;

        #endregion
        #region Fields

        /// <summary>
        /// Includes inactive children, because GetComponentsInChildren is called with true.
        /// </summary>
        private BaseCardActionGUI[] cardActionsGUIs;

        private CollectionCard displayedCard;

        private CollectionCard fusedDisplayedCard;

        /// <summary>
        /// Window that was focused when this one opened; the back button reopens it.
        /// </summary>
        private IWindow previousWindow;

        #endregion
        #region Main

        public static void Show (CollectionCard collectionCard)
        {
            var instance = Service<IWindowService>.Instance.GetWindow<CardInfoWindow> ();
            instance.OpenWithCard (collectionCard);
        }

        private void OpenWithCard (CollectionCard collectionCard)
        {
            // Opening while already focused would store this window as previousWindow, and back
            // would then reopen itself. The call is logged and ignored instead.
            if (windowService.Reference.FocussedWindow.ID == WindowID.CardInfoWindow)
            {
                Debug.LogError ("CardInfoWindow attempting to open itself twice with collectionCard = " + collectionCard.CardName);
                return;
            }

            previousWindow = windowService.Reference.FocussedWindow;

            // The card must be set before Display reads it. Display(true) resets the carousel and
            // replays its entry animation.
            Initialize (collectionCard);
            Display (true);
            Open ();
        }

        #endregion
        #region Events

        public void OnWindowInitialized (Window targetWindow)
        {
            cardActionsGUIs = GetComponentsInChildren<BaseCardActionGUI> (true);

            backButton.Instance.Button.onClick.AddListener (() => {
                windowService.Reference.Open (previousWindow);
			});

            // Every action panel reports start and end here, so all actions share the same lock
            // and refresh logic.
            for (int i = 0; i < cardActionsGUIs.Length; i++)
            {
                cardActionsGUIs[i].OnCardActionStarted += OnCardActionStarted;
                cardActionsGUIs[i].OnCardActionCompleted += OnCardActionCompleted;
            }
        }

        private void OnCardActionStarted ()
        {
            backButton.Instance.Button.interactable = false;

            // Moves the visual of the level being shown out from under the carousel. GoToIndex is
            // called with animated at its default, so it only sets the swipe page; hideOthers
            // matters only on the unanimated path.
            cardsCarousel.SetFocusedCardParent (cardActionTransform);
            cardsCarousel.GoToIndex (cardsCarousel.CurrentCardLevelIndex, true);
            cardsCarousel.DisableDrag ();
        }

        /// <summary>
        /// successfull is not read; success and failure refresh the same way.
        /// </summary>
        private void OnCardActionCompleted (bool successfull)
        {
            cardsCarousel.ResetFocusedCardParent ();
            backButton.Instance.Button.interactable = true;

            // Re-fetches the card before Display because the action may have changed it, for
            // example its level, which moves CurrentCardLevelIndex.
            UpdateCard ();
            Display ();
            cardsCarousel.EnableDrag ();
        }

        #endregion
        #region Utils

        private void Initialize (CollectionCard collectionCard)
        {
            displayedCard = collectionCard;
            cardsCarousel.Card = collectionCard;
        }

        public void Display (bool animated = false)
        {
            Rarity rarity = displayedCard.Rarity;
            // Builds a TextMeshPro color tag from CardTemplate.RarityColors around the upper-cased
            // text for the key "rarity-" plus the rarity name.
            string colorCode = string.Format ("<color={0}>{1}</color>", CardTemplate.RarityColors[rarity], localization.Reference.GetString ($"rarity-{rarity}").ToUpper ());
            string factionText = localization.Reference.GetString (factionKey);
            string rarityText = localization.Reference.GetString (rarityKey);

            // The kingdom's enum name is lower-cased to form the key "kingdomshort-<name>".
            factionLabel.text = string.Format (factionText, localization.Reference.GetString ($"kingdomshort-{displayedCard.Kingdom.ToString ().ToLower ()}").ToUpper ());
            rarityLabel.text = string.Format (rarityText, colorCode);

            kingdomIcon.sprite = displayedCard.Kingdom.GetVisuals ().SmallIcon;

            cardHighlightTransform.localScale = Vector3.one * cardSizeMultiplier;

            // The animated path rebuilds the carousel's level list and animates it in. The other
            // path keeps the already-built list and snaps, without animation or event, to the
            // index of the card's current level.
            if (animated)
            {
                cardsCarousel.Reset ();
                cardsCarousel.Display ();
            }
            else
            {
                cardsCarousel.GoToIndex (cardsCarousel.CurrentCardLevelIndex, false, false, false);
            }

            UpdateAvailableAction ();
        }

        private void UpdateCard ()
        {
            displayedCard = collectionManager.Reference.GetCard (displayedCard.CardId);
            cardsCarousel.Card = displayedCard;
        }

        public void UpdateAvailableAction ()
        {
            for (int i = 0; i < cardActionsGUIs.Length; i++)
            {
                cardActionsGUIs[i].Initialize (displayedCard);
            }
        }

        /// <summary>
        /// Routes the platform back press through the button, so it does nothing while an action
        /// has disabled the button.
        /// </summary>
        public void OnBackButtonPressed ()
        {
            if (backButton.Instance.Button.IsInteractable())
            {
                backButton.Instance.Button.onClick.Invoke();
            }
        }

        #endregion
    }
}

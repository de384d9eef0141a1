/*
 * Counts the copies held by cards at level MAX_LEVEL or above and offers to turn them into wild
 * cards. Show fills the window through Display before opening it, so the counts are worked out
 * afresh on each show. Confirming adds a callback on CardsConvertedListener and then sends the
 * request; the reply removes that callback, closes the window and shows the update as a
 * ProgressReward. Hiding the window also removes the callback, so a reply arriving after close
 * does not reach this window.
 */
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Windows.RewardDisplay;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Collection
{
    /// <summary>
    /// Offers to turn the copies held by cards at the top level into wild cards: shows how many
    /// copies there are and how many wild cards they give, and on confirm asks the server, whose
    /// rewards are then shown.
    /// </summary>
    public class ConvertCardsPopupWindow : Window, IOnWindowInitialized, IOnWindowHide, IOnBackButtonPressed
    {
        private const int MAX_LEVEL = 5;

        [SerializeField] private ExcessCardsVisualizer excessCards;
        [SerializeField] private TextButtonSubPrefab confirmButton;
        [SerializeField] private TextButtonSubPrefab cancelButton;

        private ServiceReference<ICardCollectionManager> collectionManager;
        private ServiceReference<MultiplayerService> multiplayerService;

        public static void Show()
        {
            var window = Service<IWindowService>.Instance.GetWindow<ConvertCardsPopupWindow>();
            // Display runs before Open so the window opens with counts from the current
            // collection.
            window.Display();
            window.Open();
        }

        public void OnWindowInitialized(Window window)
        {
            excessCards.Create();
            confirmButton.Instance.Button.onClick.AddListener(OnConfirmClicked);
            cancelButton.Instance.Button.onClick.AddListener(Close);
        }

        /// <summary>
        /// Each copy gives as many wild cards as its rarity's conversion rate.
        /// </summary>
        private void Display()
        {
            // Only cards at or past MAX_LEVEL with some experience count, and CurrentExperience is
            // summed as their copies; e.g. two cards holding 3 and 2 with rates 5 and 10 give
            // cardAmount 5 and stoneAmount 3*5 + 2*10 = 35.
            var excess = collectionManager.Reference.GetAllCards().Where(card => card.Level >= MAX_LEVEL && card.CurrentExperience > 0).ToList();
            var data = new ExcessCardsData
            {
                cardAmount = excess.Sum(card => card.CurrentExperience),
                stoneAmount = excess.Sum(card => card.CurrentExperience * GeneralConfig.GetRarityConversionRate(card.Rarity)),
            };
            // Reset clears what an earlier show left before the new data is initialized and
            // displayed.
            excessCards.Reset();
            excessCards.Initialize(data);
            excessCards.Display();
        }

        private void OnConfirmClicked()
        {
            // The callback is added before the request goes out, so even a quick reply finds it.
            multiplayerService.Reference.GetListener<CardsConvertedListener>().AddCallback(OnCardsConverted);
            multiplayerService.Reference.SendConvertCards();
        }

        private void OnCardsConverted(UserDataUpdate update)
        {
            multiplayerService.Reference.GetListener<CardsConvertedListener>().RemoveCallback(OnCardsConverted);
            Close();
            new ProgressReward(update).Show();
        }

        public void OnWindowHide()
        {
            multiplayerService.Reference.GetListener<CardsConvertedListener>().RemoveCallback(OnCardsConverted);
        }

        public void OnBackButtonPressed()
        {
            Close();
        }
    }
}

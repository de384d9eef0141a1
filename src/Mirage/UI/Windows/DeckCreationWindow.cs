using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI.Widgets.Buttons;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows
{
    /// <summary>
    /// Starts a new deck: the player picks its kingdom with a KingdomSelectButton and the empty deck
    /// opens in the deck editor, which saves it when it is left.
    /// </summary>
    public class DeckCreationWindow : Window, IOnWindowInitialized, IOnBackButtonPressed
    {
        [SerializeField] private TextButtonSubPrefab backButton;

        public void OnWindowInitialized(Window window)
        {
            backButton.Instance.Button.onClick.AddListener(OnBackButtonPressed);
        }

        public void SetSelectedKingdom(Kingdom kingdom)
        {
            DeckEditWindow.Show(new DeckTemplate { Kingdom = kingdom });
        }

        public void OnBackButtonPressed()
        {
            windowService.Reference.Open(WindowID.DeckManagementWindow);
        }
    }
}

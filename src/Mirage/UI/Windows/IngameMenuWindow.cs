/*
 * In-game menu window with cancel and concede buttons. Cancel closes the window. Concede forfeits
 * the game, disables its button under a Conceding... label and closes the window. When the game
 * service reports an initialized game, the button is reset to Concede and enabled again.
 */
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;
namespace Pelsara.Mirage.UI.Windows
{
    using Framework.Core;
    using Framework.UserInterface;
    using Client;
    using Widgets.Buttons;

    using UnityEngine.Events;
    using UnityEngine;

    public class IngameMenuWindow : Window, IOnWindowInitialized
    {
        [SerializeField]
        private TextButtonSubPrefab cancelButton;

        [SerializeField]
        private TextButtonSubPrefab concedeButton;

        private ServiceLocator.ServiceReference<IGameService> gameService;

        public void OnWindowInitialized(Window window)
        {
            gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
            cancelButton.Instance.Button.onClick.AddListener(OnCancelButtonClicked);
            concedeButton.Instance.Button.onClick.AddListener(OnConcedeButtonClicked);
        }

        private void OnGameInitialized()
        {
            concedeButton.Instance.SetText("Concede");
            concedeButton.Instance.Button.interactable = true;
        }

        private void OnCancelButtonClicked()
        {
            windowService.Reference.Close(ID);
        }

        private void OnConcedeButtonClicked()
        {
            gameService.Reference.ForfeitGame();

            // The label and the lock stay until OnGameInitialized resets them, so concede cannot
            // be pressed twice before then.
            concedeButton.Instance.SetText("Conceding...");
            concedeButton.Instance.Button.interactable = false;
            windowService.Reference.Close(ID);
        }
    }
}

/*
 * Editor-side login panel for the DonkeyKong service that lets a tester log in under any typed
 * name or log out again. On each show it checks whether the API reports a guest and switches
 * between the login controls and the logout control, with a matching message. Every close path
 * runs through the static Hide, which also dispatches the manager's panel-close event.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.DonkeyKong;
using Pelsara.Mirage.UI.Widgets.Buttons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.UI.Windows
{
    public class DonkeyKongOverlay : Window, IOnWindowInitialized, IOnWindowShow, IOnBackButtonPressed
    {
        [SerializeField] private Button loginButton;
        [SerializeField] private Button logoutButton;
        [SerializeField] private Button closeButton;
        [SerializeField] private Pelsara.Mirage.UI.Widgets.Buttons.InputField inputField;
        [SerializeField] private TextMeshProUGUI message;

        private const string loginMessage = "<b>This is the DonkeyKong Editor Service!</b>\n\nYou can log in to the service with any string, just use your name for example. The game will behave as if you are logged in on Kongregate with this string as your user name.";
        /// <summary>
        /// {0} is filled with the current user name from the API when the panel shows a logged-in
        /// user.
        /// </summary>
        private const string logoutMessage = "<b>Welcome {0}!</b>\n\nYou can log out of the DonkeyKong Editor Service by clicking the log out button below.";

        #region static methods

        public static void Show()
        {
            IWindowService windowManager = ServiceLocator.Service<IWindowService>.Instance;
            DonkeyKongOverlay window = windowManager.GetWindow<DonkeyKongOverlay>();
            window.Open();
        }

        public static void Hide()
        {
            IWindowService windowManager = ServiceLocator.Service<IWindowService>.Instance;
            DonkeyKongOverlay window = windowManager.GetWindow<DonkeyKongOverlay>();
            window.Close();
            DonkeyKongManager.DispatchPanelCloseEvent();
        }

        #endregion

        #region interface

        void IOnWindowInitialized.OnWindowInitialized(Window window)
        {
            loginButton.onClick.AddListener(OnLoginPressed);
            logoutButton.onClick.AddListener(OnLogoutPressed);
            closeButton.onClick.AddListener(OnClosePressed);
        }

        void IOnWindowShow.OnWindowShow()
        {
            DonkeyKongAPI api = DonkeyKongAPI.GetAPI();
            // Guest means logged out. In that case the input field and login button are shown and
            // the logout button is hidden; when logged in, the reverse holds. Their parent objects
            // are toggled, not the controls themselves.
            bool isLoggedOut = api.Services.IsGuest();
            inputField.SetText(string.Empty);
            inputField.transform.parent.gameObject.SetActive(isLoggedOut);
            loginButton.transform.parent.gameObject.SetActive(isLoggedOut);
            logoutButton.transform.parent.gameObject.SetActive(!isLoggedOut);
            message.text = (isLoggedOut) ? loginMessage : (string.Format(logoutMessage, api.Services.GetUsername()));
        }

        #endregion

        #region private methods

        private void OnLoginPressed()
        {
            string input  = inputField.GetText();    
            
            // Empty or null input is ignored and the panel stays open.
            if (string.IsNullOrEmpty(input))
            {
                return;
            }

            DonkeyKongAPI.GetAPI().Login(input);
            Hide();
        }

        private void OnLogoutPressed()
        {
            DonkeyKongAPI.GetAPI().Logout();
            Hide();
        }

        private void OnClosePressed()
        {
            Hide();
        }
        
        /// <summary>
        /// The back button behaves like the close button, so it also dispatches the panel-close
        /// event.
        /// </summary>
        public void OnBackButtonPressed()
        {
            OnClosePressed();
        }

        #endregion
    }
}

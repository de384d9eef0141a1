/*
 * Lets a caller wait until the player is signed in or has chosen guest play. WaitForLogin returns
 * an already resolved promise for a signed-in player. Otherwise it shows the panel and returns a
 * new promise that the button handlers resolve. Signing in opens the DonkeyKongAPI registration
 * window and checks the guest state when it closes; choosing guest resolves after a one-time
 * warning popup.
 */
using Pelsara.Framework.Core;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.DonkeyKong;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Windows;
using Promises;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.Multiplayer
{
    public class EditorServiceLogin : MonoBehaviour
    {
        private const string GUEST_WARNING_KEY = "MIRAGE_GUEST_LOGIN_WARNING_SHOWN";

        [SerializeField]
        private Button kongButton;
        [SerializeField]
        private Button guestbutton;
        [SerializeField]
        private GameObject loadingText;

        /// <summary>
        /// Created by WaitForLogin and resolved by both handlers, so WaitForLogin must run before
        /// either button is pressed.
        /// </summary>
        private Promise loginPromise;

        private void Awake()
        {
            this.kongButton.onClick.AddListener(this.OnKongLogin);
            this.guestbutton.onClick.AddListener(this.OnGuestLogin);
        }

        public void Show()
        {
            gameObject.SetActive(true);
            loadingText.gameObject.SetActive(false);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            this.loadingText.gameObject.SetActive(true);
        }

        private void OnKongLogin()
        {
            Hide();
            DonkeyKongAPI.GetAPI().Mobile.OpenKongregateWindow("registration");
            DonkeyKongManager.eventClosePanel += OnKongWindowClosed;
        }

        private void OnKongWindowClosed()
        {
            // Unsubscribing first means each press handles exactly one close. A player who is
            // still a guest gets the panel back to choose again.
            DonkeyKongManager.eventClosePanel -= OnKongWindowClosed;
            if (!DonkeyKongAPI.GetAPI().Services.IsGuest())
            {
                loginPromise.Resolve();
            }
            else
            {
                Show();
            }
        }

        private void OnGuestLogin()
        {
            Hide();

            // The flag shares its key with KongServiceLogin and is set before the popup appears,
            // so the warning shows only once even if never confirmed. On that first run the
            // promise resolves only from the popup's confirm button.
            var status = PlayerPrefs.GetInt(GUEST_WARNING_KEY, 0);
            if (status == 0)
            {
                PlayerPrefs.SetInt(GUEST_WARNING_KEY, 1);

                var description = "account_guest_warning";
                var descriptionText = ServiceLocator.Service<ILocalizationService>.Instance.GetString(description);

                var okButton = new ButtonData("generic_confirm", null, () => this.loginPromise.Resolve());

                InfoPopupWindow.Show(string.Empty, descriptionText, okButton, null, null, false);
            }
            else
            {
                this.loginPromise.Resolve();
            }
        }

        public IPromise WaitForLogin()
        {
            if (!DonkeyKongAPI.GetAPI().Services.IsGuest())
            {
                return Promise.Resolved();
            }
            Show();
            return this.loginPromise = new Promise();
        }
    }
}

/*
 * Holds a caller's flow at a sign-in panel until the player has a KongregateAPI account or chooses
 * guest play. WaitForLogin resolves at once for a signed-in player. Otherwise it shows the panel
 * and returns a fresh promise that one of the two button paths resolves later. Show and Hide
 * toggle the panel and the loading text in opposite directions, so the loading text is visible
 * whenever the panel is hidden.
 */
using Kongregate;
using Pelsara.Framework.Core;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Windows;
using Promises;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.Multiplayer
{
    public class KongServiceLogin : MonoBehaviour
    {
        private const string GUEST_WARNING_KEY = "MIRAGE_GUEST_LOGIN_WARNING_SHOWN";

        [SerializeField]
        private Button kongButton;
        [SerializeField]
        private Button guestbutton;
        [SerializeField]
        private GameObject loadingText;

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
            KongregateAPI.GetAPI().Mobile.OpenKongregateWindow("registration");
            // The close handler removes itself when called, so each press listens for one close.
            // If the player is still a guest afterwards, the panel is shown again.
            KongregateManager.eventClosePanel += OnKongWindowClosed;
        }

        private void OnKongWindowClosed()
        {
            KongregateManager.eventClosePanel -= OnKongWindowClosed;
            if (!KongregateAPI.GetAPI().Services.IsGuest())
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

            // This PlayerPrefs key is shared with EditorServiceLogin, so the guest warning appears
            // once across both panels. After that, choosing guest resolves the promise
            // immediately.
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
            if (!KongregateAPI.GetAPI().Services.IsGuest())
            {
                return Promise.Resolved();
            }

            Show();
            return this.loginPromise = new Promise();
        }
    }
}

/*
 * Shows the player's name, level and experience progress, plus an optional guest notice, and
 * redraws all of it whenever the name, the level or the language changes. OnWindowShow subscribes
 * to those three events and draws once; OnDestroy unsubscribes. Nothing unsubscribes on hide, so
 * the text keeps updating while the window is not shown.
 */
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Framework.Core.ServiceLocator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.MainMenu
{
    public class UserDataDisplay : MonoBehaviour, IOnWindowShow
    {
        [SerializeField] private TextMeshProUGUI userName;
        [SerializeField] private TextMeshProUGUI levelLabel;
        [SerializeField] private TextMeshProUGUI guestNotification;
        [SerializeField] private string levelKey;
        [SerializeField] private Image expBar;

        private ServiceReference<MultiplayerService> multiplayerService = new ServiceReference<MultiplayerService>();
        private ServiceReference<UserDataService> userDataService = new ServiceReference<UserDataService>();
        private ServiceReference<ILocalizationService> localizationService = new ServiceReference<ILocalizationService>();

        private void OnLevelChanged(Level level)
        {
            Display();
        }

        public void OnWindowShow()
        {
            var userData = userDataService.Reference.UserData;
            // Removing before adding keeps one handler per event however often the window is
            // shown.
            userData.OnDisplayNameChanged -= OnDisplayNameChanged;
            userData.OnDisplayNameChanged += OnDisplayNameChanged;

            userData.OnLevelChanged -= OnLevelChanged;
            userData.OnLevelChanged += OnLevelChanged;

            localizationService.Reference.OnLanguageChangeEvent -= OnLanguageChanged;
            localizationService.Reference.OnLanguageChangeEvent += OnLanguageChanged;

            Display();
        }

        private void OnDestroy()
        {
            var userData = userDataService.Reference.UserData;
            userData.OnDisplayNameChanged -= OnDisplayNameChanged;
            userData.OnLevelChanged -= OnLevelChanged;
            localizationService.Reference.OnLanguageChangeEvent -= OnLanguageChanged;
        }

        private void OnLanguageChanged(ILocalizationService obj)
        {
            Display();
        }

        private void OnDisplayNameChanged(string newUserName)
        {
            Display();
        }

        private void Display()
        {
            if (guestNotification != null)
            {
                // The notice is active only for guest accounts and hidden otherwise.
                if (KongregateAPI.GetAPI().Services.IsGuest())
                {
                    guestNotification.gameObject.SetActive(true);
                }
                else
                {
                    guestNotification.gameObject.SetActive(false);
                }
            }

            userName.text = userDataService.Reference.UserData.DisplayName;
            // With a levelKey set, the localized text is used as a format string with the Level
            // object as {0}, so a text such as "Lv. {0}" puts the level where {0} stands. Without
            // a key, the level's own text is shown alone.
            levelLabel.text = !string.IsNullOrEmpty(levelKey)
                ? string.Format(localizationService.Reference.GetString(levelKey),
                    userDataService.Reference.UserData.Level)
                : userDataService.Reference.UserData.Level.ToString();

            // The experience bar is optional. The name and level are written before this check, so
            // they still update when no bar is assigned.
            if (expBar == null)
            {
                return;
            }

            // Level decides how the current experience maps to the bar's fill fraction.
            expBar.fillAmount = userDataService.Reference.UserData.Level.GetExperienceProgress(userDataService.Reference.UserData.Experience);
        }
    }
}

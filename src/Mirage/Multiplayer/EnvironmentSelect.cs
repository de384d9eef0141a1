/*
 * Panel for choosing which server environment the client uses. Initialize stores a callback and
 * fills the dropdown with one "Key: Description" entry per environment, in settings order, so the
 * dropdown index picks the matching environment. The select button switches environment and runs
 * the callback. The reset button switches environment and deletes the stored login credentials for
 * it, without running the callback.
 */
using System.Linq;
using Pelsara.Framework.Core;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.DonkeyKong;
using Pelsara.Pangaea.Client;
using Pelsara.Pangaea.Client.Authentication;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.Multiplayer
{
    public class EnvironmentSelect : MonoBehaviour
    {
        protected ServiceLocator.ServiceReference<IPangaeaClient> pangaeaService;

        [SerializeField]
        private Dropdown environmentSelect;
        [SerializeField]
        private Button environmentSelectButton;
        [SerializeField]
        private Button resetUserButton;
        [SerializeField]
        private Button kongButton;

        private System.Action callback;

        private void Awake()
        {
            this.environmentSelectButton.onClick.AddListener(OnSelectEnvironment);
            this.resetUserButton.onClick.AddListener(OnResetUser);
            this.kongButton.onClick.AddListener(DonkeyKongAPI.GetAPI().Mobile.OpenKongregateWindow);
        }

        public void Initialize(System.Action callback)
        {
            // Initialize must run before the select button is used, because OnSelectEnvironment
            // calls this callback.
            this.callback = callback;
            this.environmentSelect.options.Clear();
            this.environmentSelect.AddOptions(this.pangaeaService.Reference.Settings.Environments.Select(o => string.Format("{0}: {1}", o.Key, o.Description)).ToList());
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void OnSelectEnvironment()
        {
            this.pangaeaService.Reference.UpdateEnvironment(this.pangaeaService.Reference.Settings.Environments[this.environmentSelect.value].Key);
            this.callback();
        }

        private void OnResetUser()
        {
            this.pangaeaService.Reference.UpdateEnvironment(this.pangaeaService.Reference.Settings.Environments[this.environmentSelect.value].Key);

            // Credentials are read for the newly selected environment's settings before
            // RemoveStoredCredentials is called on the same store.
            ICredentialsStore store = CredentialStoreFactory.GetStore();
            store.GetLoginCredentials(this.pangaeaService.Reference.Settings);
            store.RemoveStoredCredentials();
            Debug.LogFormat("<color=#b000ff>{0} {1}</color>", "REMOVED USER CREDENTIALS FOR ENVIRONMENT", this.pangaeaService.Reference.Settings.GetCurrentEnvironment().CredentialsStorageKey);
        }
    }
}

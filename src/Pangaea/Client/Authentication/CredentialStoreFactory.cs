/*
 * Keeps one PlayerPrefs store of credentials for the whole game. GetLoginCredentials reads the
 * current environment's storage key into the store, and StoreCredentials and
 * RemoveStoredCredentials write under the key read last. Reading must therefore come first, or
 * writes go to the wrong environment.
 */
using UnityEngine;

namespace Pelsara.Pangaea.Client.Authentication
{
    /// <summary>
    /// Hands out the one credentials store of the game.
    /// </summary>
    public static class CredentialStoreFactory
    {
        private static readonly ICredentialsStore store = new PlayerPrefsCredentialsStore();

        public static ICredentialsStore GetStore()
        {
            return store;
        }

        /// <summary>
        /// Keeps the user and password in PlayerPrefs under the environment's CredentialsStorageKey.
        /// </summary>
        private class PlayerPrefsCredentialsStore : ICredentialsStore
        {
            private string key = string.Empty;

            public LoginCredentials GetLoginCredentials(PangaeaSettings settings)
            {
                // A later change of environment reaches the writes only once this read runs again.
                key = settings.GetCurrentEnvironment().CredentialsStorageKey;
                return new LoginCredentials
                {
                    userId = PlayerPrefs.GetString(key + "_user", string.Empty),
                    password = PlayerPrefs.GetString(key + "_password", string.Empty)
                };
            }

            public void StoreCredentials(LoginCredentials credentials)
            {
                Save(credentials.userId, credentials.password);
            }

            public void RemoveStoredCredentials()
            {
                // Removal writes empty strings instead of deleting the entries, which reads back
                // the same as a user who never signed in.
                Save(string.Empty, string.Empty);
            }

            private void Save(string userId, string password)
            {
                PlayerPrefs.SetString(key + "_user", userId);
                PlayerPrefs.SetString(key + "_password", password);
                PlayerPrefs.Save();
            }
        }
    }
}

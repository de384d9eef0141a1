namespace Pelsara.Pangaea.Client.Authentication
{
    /// <summary>
    /// Keeps the backend user and password of each environment on the device.
    /// </summary>
    public interface ICredentialsStore
    {
        /// <summary>
        /// Reads the credentials of the settings' current environment, which the later calls then
        /// apply to.
        /// </summary>
        LoginCredentials GetLoginCredentials(PangaeaSettings settings);

        void StoreCredentials(LoginCredentials credentials);

        void RemoveStoredCredentials();
    }
}

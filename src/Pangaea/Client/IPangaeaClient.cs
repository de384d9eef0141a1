using Pelsara.Pangaea.Client.Authentication;
using Promises;

namespace Pelsara.Pangaea.Client
{
    /// <summary>
    /// Signs the player in to the backend and links sign-in service accounts to the user.
    /// </summary>
    public interface IPangaeaClient
    {
        PangaeaSettings Settings { get; }

        /// <summary>
        /// The signed-in user; null before Authenticate succeeds.
        /// </summary>
        PangaeaUser User { get; }

        void UpdateEnvironment(string key);

        /// <summary>
        /// Signs in and stores the credentials the backend answers with (a new user's on the first
        /// sign-in).
        /// </summary>
        IPromise<PangaeaUser> Authenticate(LoginCredentials credentials);

        IPromise<AuthenticateServiceResult> AuthenticateService(ServiceCredentials credentials);

        /// <summary>
        /// Makes the account at this index of the service's accounts the signed-in user.
        /// </summary>
        IPromise<AuthenticateServiceResult> LinkAccount(int accountIndex, string serviceToken);
    }
}

namespace Pelsara.Pangaea.Client.Authentication
{
    /// <summary>
    /// A sign-in service's account: which service, the user there and the token it gave.
    /// </summary>
    public class ServiceCredentials
    {
        public string serviceId = string.Empty;
        public string serviceUserId = string.Empty;
        public string ServiceAccessToken = string.Empty;
    }

    /// <summary>
    /// What the backend is signed in with: the stored user and password (both empty before the
    /// first sign-in, when the backend makes a new user) and the sign-in service, if any.
    /// </summary>
    public class LoginCredentials
    {
        public string userId = string.Empty;
        public string password = string.Empty;
        public ServiceCredentials service = new ServiceCredentials();
    }
}

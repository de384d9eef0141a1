/*
 * Signs the player in by posting requests through RemoteService. Authenticate and LinkAccount both
 * pass the reply through SignIn, which stores the returned credentials, sets the remote token that
 * later requests send, and replaces User. AuthenticateService only sends the current token with
 * the service credentials and returns the backend's reply unchanged.
 */
using Pelsara.Pangaea.Client.Authentication;
using Pelsara.Pangaea.Client.Remote;
using Promises;

namespace Pelsara.Pangaea.Client
{
    /// <summary>
    /// Signs in through the backend's auth/login, auth/service and auth/link requests. A sign-in
    /// reply {"uid", "password", "token"} makes that user the signed-in one and stores its
    /// credentials for the current environment.
    /// </summary>
    public class PangaeaClient : IPangaeaClient
    {
        private readonly RemoteService remote;

        public PangaeaClient(RemoteService remote)
        {
            this.remote = remote;
        }

        public PangaeaSettings Settings
        {
            get { return remote.Settings; }
        }

        public PangaeaUser User { get; private set; }

        public void UpdateEnvironment(string key)
        {
            Settings.CurrentEnvironment = key;
        }

        public IPromise<PangaeaUser> Authenticate(LoginCredentials credentials)
        {
            // If the post is rejected, SignIn does not run, so User and the stored credentials
            // stay as they were.
            return Post<SignInResult>("auth/login", credentials)
                .Then(result => Promise<PangaeaUser>.Resolved(SignIn(result)));
        }

        public IPromise<AuthenticateServiceResult> AuthenticateService(ServiceCredentials credentials)
        {
            return Post<AuthenticateServiceResult>("auth/service", new { token = remote.Token, service = credentials });
        }

        public IPromise<AuthenticateServiceResult> LinkAccount(int accountIndex, string serviceToken)
        {
            // Sends the token from the previous sign-in, which SignIn then replaces. The result
            // carries only the service token and no account list.
            return Post<SignInResult>("auth/link", new { token = remote.Token, serviceToken = serviceToken, index = accountIndex })
                .Then(result =>
                {
                    SignIn(result);
                    return Promise<AuthenticateServiceResult>.Resolved(new AuthenticateServiceResult { serviceToken = serviceToken });
                });
        }

        private IPromise<TResult> Post<TResult>(string path, object request)
        {
            var promise = new Promise<TResult>();
            // The promise settles later, when RemoteService's routine sees the reply, not inside
            // this call.
            remote.DoPostRequest(promise, path, request);
            return promise;
        }

        private PangaeaUser SignIn(SignInResult result)
        {
            // The store writes under whatever key its GetLoginCredentials read last.
            CredentialStoreFactory.GetStore().StoreCredentials(new LoginCredentials { userId = result.uid, password = result.password });
            remote.Token = result.token;
            User = new PangaeaUser { uid = result.uid, token = result.token };
            return User;
        }

        private class SignInResult
        {
            public string uid;
            public string password;
            public string token;
        }
    }
}

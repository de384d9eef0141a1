using System.Collections.Generic;

namespace Pelsara.Pangaea.Client.Authentication
{
    /// <summary>
    /// A backend account a sign-in service is linked to, as offered for choice.
    /// </summary>
    public class ServiceAccountInfo
    {
        public string uid;
        public int level;
        public int cards;
        public Dictionary<string, int> resources = new Dictionary<string, int>();
    }

    /// <summary>
    /// Reply of signing in with a service. With two or more accounts the player picks one, which
    /// LinkAccount sends back with serviceToken.
    /// </summary>
    public class AuthenticateServiceResult
    {
        public ServiceAccountInfo[] selectAccount;
        public string serviceToken;
    }
}

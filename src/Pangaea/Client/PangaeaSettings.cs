using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Pangaea.Client
{
    /// <summary>
    /// One backend the client can use: the base URL of its HTTP requests, its socket URL and the key
    /// its credentials are stored under.
    /// </summary>
    [Serializable]
    public class PangaeaEnvironment
    {
        public string Key = string.Empty;
        public string Description = string.Empty;
        public string Url = string.Empty;
        public string SocketUrl = string.Empty;
        public string CredentialsStorageKey = string.Empty;

        public string GetWebSocketURL()
        {
            return SocketUrl;
        }
    }

    /// <summary>
    /// The backend settings asset, loaded from Resources under "PangaeaSettings".
    /// </summary>
    public class PangaeaSettings : ScriptableObject
    {
        private const string RESOURCE_NAME = "PangaeaSettings";

        [SerializeField]
        private string currentEnvironment = string.Empty;

        [SerializeField]
        private List<PangaeaEnvironment> environments = new List<PangaeaEnvironment>();

        public string CurrentEnvironment
        {
            get { return currentEnvironment; }
            set { currentEnvironment = value; }
        }

        public List<PangaeaEnvironment> Environments
        {
            get { return environments; }
        }

        /// <summary>
        /// The environment named by CurrentEnvironment, or the first one when none matches.
        /// </summary>
        public PangaeaEnvironment GetCurrentEnvironment()
        {
            return environments.Find(e => e.Key == currentEnvironment) ?? environments[0];
        }

        public static PangaeaSettings ResourceLoadSettings()
        {
            return Resources.Load<PangaeaSettings>(RESOURCE_NAME);
        }
    }
}

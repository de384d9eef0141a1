/*
 * Describes one named server endpoint and builds its WebSocket address from host and port.
 */
using System;
using UnityEngine;

namespace Obbetro
{
    /// <summary>
    /// Class used to hold all the environment config, like url, port etc
    /// </summary>
    [Serializable]
    public class ObbetroEnvironment
    {
        /// <summary>
        /// Matches the key that GetCurrentEnvironment falls back to when no environment is
        /// selected.
        /// </summary>
        public const string DEFAULT_KEY = "default";

        public string Key;
        public string Url;
        public string Port;
        public string SSLPort;
        public string Description;


        public ObbetroEnvironment()
        {
            Key = DEFAULT_KEY;
            Url = string.Empty;
            Port = "4321";
            SSLPort = "4343";
            Description = "Default";
        }

        public string GetFormattedURL(bool useSSL = false)
        {
            // useSSL picks both the scheme and the port field: false gives ws with Port, true
            // gives wss with SSLPort. The fixed /obbetro/ path is appended either way.
            return string.Format("{0}://{1}:{2}/obbetro/", useSSL ? "wss" : "ws", Url, useSSL ? SSLPort : Port);
        }
    }
}

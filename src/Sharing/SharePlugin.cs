using UnityEngine;

namespace Pelsara.Sharing
{
    /// <summary>
    /// Hands text to the platform's share feature; a platform without one puts it in the log.
    /// </summary>
    public class SharePlugin
    {
        private static SharePlugin instance;

        public static SharePlugin Instance
        {
            get { return instance ?? (instance = new SharePlugin()); }
        }

        public void Share(string text, string subject)
        {
            Debug.LogFormat("[SHARE] {0}: {1}", subject, text);
        }
    }
}

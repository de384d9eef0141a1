using System;
using System.Collections.Generic;
using Pelsara.Framework.Core;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Multiplayer;
using UnityEngine;

namespace Pelsara.Mirage.Deeplink
{
    public class DeeplinkService : MonoBehaviour
    {
        private class DeepLinkData : IDeepLinkData
        {
            private Activity activity;
            private string data;

            public DeepLinkData(Activity activity, string data)
            {
                this.activity = activity;
                this.data = data;
            }

            public Activity Activity
            {
                get
                {
                    return activity;
                }
            }

            public string Data
            {
                get
                {
                    return data;
                }
            }
        }

        public interface IDeepLinkData
        {
            Activity Activity
            {
                get;
            }

            string Data
            {
                get;
            }
        }

        [SerializeField]
        private UnityDeeplinks deeplinks;

        private bool initialized = false;

        /// <summary>
        /// One multicast delegate per activity; ListenTo combines extra handlers into it.
        /// </summary>
        private Dictionary<Activity, Action<IDeepLinkData>> listeners = new Dictionary<Activity, Action<IDeepLinkData>>();

        /// <summary>
        /// The newest link is kept at index 0, so reading the list from the end gives arrival
        /// order.
        /// </summary>
        private List<IDeepLinkData> linkQueue = new List<IDeepLinkData>();

        // Use this for initialization
        private void Start()
        {
            MultiplayerService multiplayer = ServiceLocator.Service<MultiplayerService>.Instance;
            // Links are queued until the first player game info message arrives, because their
            // listeners may need that data.
            multiplayer.ListenOnce<ReceivePlayerGameInfoListener, PlayerGameInfoData>()
                .Then(_ => OnInitialized());

            deeplinks.DeepLinkLaunched += (link) =>
            {                
                ParseDeeplink(link);
            };

            // Debug
#if UNITY_EDITOR
            ParseDeeplink("stormbound://friends/100000");
#endif
        }

        /// <summary>
        /// The open URL is checked again each time the app regains focus, because a link can resume
        /// an app that is already running.
        /// </summary>
        private void OnApplicationFocus(bool focus)
        {
            if (!focus) return;
            ParseDeeplink(KongregateAPI.GetAPI().Mobile.GetOpenURL());
        }

        public void OnInitialized()
        {
            this.ParseDeeplink(KongregateAPI.GetAPI().Mobile.GetOpenURL());
            // Walk from the end so the oldest link runs first and RemoveAt never shifts the items
            // still to be read.
            for (int i = linkQueue.Count - 1; i >= 0; i--)
            {
                this.DispatchActivity(linkQueue[i].Activity, linkQueue[i]);
                linkQueue.RemoveAt(i);
            }

            // Set only after the queue is drained, so links parsed during the drain are still
            // queued.
            this.initialized = true;
        }

        private void ParseDeeplink(string link)
        {
            Debug.Log("[DeeplinkService] Opened a link: " + link);
            // Null or empty links, such as an empty open URL, are ignored.
            if (String.IsNullOrEmpty(link)) return;
            // If there is no "://", IndexOf returns -1, the offset becomes 2, and the first two
            // characters are dropped.
            link = link.Substring(link.IndexOf("://") + 3);

            string[] deeplinkData = link.Split('/');
            // Both an activity and a data segment are needed; for example, "friends/100000" gives
            // FRIENDS and "100000".
            if (deeplinkData.Length < 2) return;

            // The segment is upper-cased to match the enum names; an unknown name is ignored.
            Activity activity;
            if (!Enum.TryParse(deeplinkData[0].ToUpper(), out activity)) return;
            IDeepLinkData data = new DeepLinkData(activity, deeplinkData[1]);
            if (this.initialized)
            {
                this.DispatchActivity(activity, data);
                return;
            }
            this.linkQueue.Insert(0, data);
        }

        private void DispatchActivity(Activity activity, IDeepLinkData data)
        {
            // Activities with no listener are dropped silently.
            if (this.listeners.ContainsKey(activity))
            {
                this.listeners[activity].Dispatch(data);
            }
        }

        public void ListenTo(Activity activity, Action<IDeepLinkData> action)
        {
            if (!this.listeners.ContainsKey(activity))
            {
                this.listeners.Add(activity, action);
            }
            else
            {
                this.listeners[activity] += action;
            }
        }
    }
}

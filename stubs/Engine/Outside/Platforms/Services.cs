// Stand-in for small outside services (Fabric Crashlytics, Opencoding console, UnityDeeplinks, Unity Analytics): they print what they are given or do nothing; UnityDeeplinks passes on the links the host hands it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fabric.Crashlytics
{
    /// <summary>Crash reporting: the test reports are only logged.</summary>
    public static class Crashlytics
    {
        public static void ThrowNonFatal()
        {
            Debug.LogWarning("Crashlytics: non-fatal test report");
        }

        public static void Crash()
        {
            Debug.LogError("Crashlytics: test crash requested");
        }
    }
}

namespace Opencoding.Console
{
    public static class NativeMethods
    {
        /// <summary>There is no system clipboard here: the text is logged.</summary>
        public static void CopyTextToClipboard(string text)
        {
            Debug.Log("Copied to clipboard: " + text);
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    /// <summary>Unity Analytics: each event is printed with its data.</summary>
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Unity Analytics event " + customEventName + ": " + string.Join(", ", System.Linq.Enumerable.Select(eventData ?? new Dictionary<string, object>(), d => d.Key + "=" + d.Value)));
            return AnalyticsResult.Ok;
        }
    }
}

/// <summary>Reports links the app is opened with: here, those the host hands it.</summary>
public class UnityDeeplinks : MonoBehaviour
{
    public event Action<string> DeepLinkLaunched;

    /// <summary>The app is opened with the link, as the system does when one is followed.</summary>
    public void Launch(string link) => DeepLinkLaunched?.Invoke(link);
}

// Stand-in for the Kongregate SDK: the player is a guest, the panel shows nothing and analytics are dropped.
using System;
using System.Collections.Generic;
using FullSerializer;
using UnityEngine;

/// <summary>Entry point of the SDK; always ready, with a guest user.</summary>
public class KongregateAPI
{
    private static KongregateAPI instance;

    private KongregateAPI()
    {
    }

    public static KongregateAPI GetAPI()
    {
        return instance ?? (instance = new KongregateAPI());
    }

    public bool IsReady()
    {
        return true;
    }

    public Kongregate.IServices Services { get; } = new Kongregate.GuestServices();

    public Kongregate.IMobile Mobile { get; } = new Kongregate.PanelMobile();

    public Kongregate.IAnalytics Analytics { get; } = new Kongregate.DroppedAnalytics();
}

/// <summary>
/// Raises the SDK's events on the main thread. As no panel can open, an opened panel reports
/// closed on the next frame; sign-in never changes and no panel message arrives.
/// </summary>
public class KongregateManager : MonoBehaviour
{
    private static KongregateManager instance;
    private static bool closePending;

    public static event Action eventClosePanel;
    public static event Action eventGameAuthChanged;
    public static event Action<string, string> eventPanelMessage;

    internal static void PanelOpened()
    {
        if (!instance)
        {
            var host = new GameObject("KongregateManager");
            DontDestroyOnLoad(host);
            instance = host.AddComponent<KongregateManager>();
        }
        closePending = true;
    }

    private void Update()
    {
        if (!closePending)
            return;
        closePending = false;
        eventClosePanel?.Invoke();
    }
}

namespace Kongregate
{
    public interface IServices
    {
        bool IsGuest();
        long GetUserId();
        string GetGameAuthToken();
        string GetUsername();
    }

    public interface IMobile
    {
        void OpenKongregateWindow();
        void OpenKongregateWindow(string target);
        void ButtonSetNativeRendering(bool nativeRendering);
        string GetOpenURL();
    }

    public interface IAnalytics
    {
        void AddEvent(string name, IDictionary<string, object> fields);
        void GameUserUpdate(IDictionary<string, object> fields);
        void SetCommonPropsCallback(Func<Dictionary<string, object>> callback);
        void StartPurchase(string productId, int quantity, IDictionary<string, object> fields);
        void FinishPurchase(string resultCode, string data, IDictionary<string, object> fields, string signature = null);
    }

    /// <summary>A player who has not signed in.</summary>
    internal class GuestServices : IServices
    {
        public bool IsGuest() { return true; }
        public long GetUserId() { return 0; }
        public string GetGameAuthToken() { return string.Empty; }
        public string GetUsername() { return "Guest"; }
    }

    internal class PanelMobile : IMobile
    {
        public void OpenKongregateWindow() { KongregateManager.PanelOpened(); }
        public void OpenKongregateWindow(string target) { KongregateManager.PanelOpened(); }
        public void ButtonSetNativeRendering(bool nativeRendering) { }
        /// <summary>The app was not opened from a link.</summary>
        public string GetOpenURL() { return string.Empty; }
    }

    internal class DroppedAnalytics : IAnalytics
    {
        public void AddEvent(string name, IDictionary<string, object> fields) { }
        public void GameUserUpdate(IDictionary<string, object> fields) { }
        public void SetCommonPropsCallback(Func<Dictionary<string, object>> callback) { }
        public void StartPurchase(string productId, int quantity, IDictionary<string, object> fields) { }
        public void FinishPurchase(string resultCode, string data, IDictionary<string, object> fields, string signature = null) { }
    }

    /// <summary>JSON text to Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double, bool or null.</summary>
    public static class Json
    {
        private static readonly fsSerializer serializer = new fsSerializer();

        public static object Deserialize(string json)
        {
            fsData data = json == null ? null : fsJsonParser.Parse(json);
            object value = null;
            if (data != null)
                serializer.TryDeserialize(data, typeof(object), ref value);
            return value;
        }
    }
}

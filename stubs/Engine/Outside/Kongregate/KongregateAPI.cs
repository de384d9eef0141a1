// Stand-in for the Kongregate SDK: a guest until its panel signs the player in as the user MIRAGE_KONG_USER names; analytics events are printed.
using System;
using System.Collections.Generic;
using FullSerializer;
using UnityEngine;

/// <summary>Entry point of the SDK; always ready.</summary>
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

    public Kongregate.IServices Services { get; } = new Kongregate.PanelServices();

    public Kongregate.IMobile Mobile { get; } = new Kongregate.PanelMobile();

    public Kongregate.IAnalytics Analytics { get; } = new Kongregate.PrintedAnalytics();
}

/// <summary>
/// Raises the SDK's events on the main thread. An opened panel reports closed on the next frame,
/// after the sign-in change it made, if any; no panel message arrives.
/// </summary>
public class KongregateManager : MonoBehaviour
{
    private static KongregateManager instance;
    private static bool closePending, authChanged;

    public static event Action eventClosePanel;
    public static event Action eventGameAuthChanged;
    public static event Action<string, string> eventPanelMessage;

    internal static void PanelOpened(bool signInChanged)
    {
        authChanged |= signInChanged;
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
        if (authChanged)
        {
            authChanged = false;
            eventGameAuthChanged?.Invoke();
        }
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

    /// <summary>The signed-in user, or a guest (no name) until the panel signs one in.</summary>
    internal class PanelServices : IServices
    {
        internal string SignedIn;

        public bool IsGuest() { return SignedIn == null; }

        /// <summary>A number of the user's name (FNV-1a), the same on every device.</summary>
        public long GetUserId()
        {
            if (SignedIn == null) return 0;
            ulong hash = 14695981039346656037;
            foreach (char c in SignedIn.ToLowerInvariant()) hash = (hash ^ c) * 1099511628211;
            return (long)(hash >> 1);
        }

        public string GetGameAuthToken() { return SignedIn == null ? string.Empty : "kong-" + GetUserId().ToString("x"); }
        public string GetUsername() { return SignedIn ?? "Guest"; }
    }

    /// <summary>
    /// The panel: its account page (no target) or registration signs a guest in as the user that
    /// MIRAGE_KONG_USER names (none: the player stays a guest); the account page signs a signed-in
    /// player out. Other pages (support, forums, terms) change nothing.
    /// </summary>
    internal class PanelMobile : IMobile
    {
        public void OpenKongregateWindow() { Open(true, true); }
        public void OpenKongregateWindow(string target) { Open(target == "registration", false); }

        private static void Open(bool signIn, bool signOut)
        {
            var services = (PanelServices)KongregateAPI.GetAPI().Services;
            string previous = services.SignedIn, named = Environment.GetEnvironmentVariable("MIRAGE_KONG_USER");
            if (signIn && previous == null && !string.IsNullOrEmpty(named)) services.SignedIn = named;
            else if (signOut && previous != null) services.SignedIn = null;
            Debug.Log("Kongregate panel: " + (services.SignedIn == previous ? "closed" : services.SignedIn == null ? "signed out " + previous : "signed in as " + named));
            KongregateManager.PanelOpened(services.SignedIn != previous);
        }

        public void ButtonSetNativeRendering(bool nativeRendering) { }
        /// <summary>The app was not opened from a link.</summary>
        public string GetOpenURL() { return string.Empty; }
    }

    /// <summary>Prints each event with its fields and the common properties the game's callback gives at that moment.</summary>
    internal class PrintedAnalytics : IAnalytics
    {
        private Func<Dictionary<string, object>> commonProps;

        public void AddEvent(string name, IDictionary<string, object> fields) { Print("event " + name, fields); }
        public void GameUserUpdate(IDictionary<string, object> fields) { Print("user update", fields); }
        public void SetCommonPropsCallback(Func<Dictionary<string, object>> callback) { commonProps = callback; }
        public void StartPurchase(string productId, int quantity, IDictionary<string, object> fields) { Print($"start purchase {productId} x{quantity}", fields); }

        public void FinishPurchase(string resultCode, string data, IDictionary<string, object> fields, string signature = null)
        {
            Print($"finish purchase {resultCode} ({data}{(signature == null ? "" : ", signed " + signature)})", fields);
        }

        private void Print(string what, IDictionary<string, object> fields)
        {
            Debug.Log("Kongregate analytics " + what + ": " + Fields(fields) + (commonProps == null ? "" : " | common: " + Fields(commonProps())));
        }

        internal static string Fields(IEnumerable<KeyValuePair<string, object>> fields)
        {
            return fields == null ? "" : string.Join(", ", System.Linq.Enumerable.Select(fields, f => f.Key + "=" + Value(f.Value)));
        }

        private static string Value(object value)
        {
            if (value is System.Collections.IDictionary map)
                return "{" + string.Join(", ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.Collections.DictionaryEntry>(map), e => e.Key + "=" + Value(e.Value))) + "}";
            if (value is System.Collections.IEnumerable items && !(value is string))
                return "[" + string.Join(", ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<object>(items), Value)) + "]";
            return value?.ToString() ?? "null";
        }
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

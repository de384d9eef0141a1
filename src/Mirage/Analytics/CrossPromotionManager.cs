/*
 * Listens for panel messages from the Kongregate manager and logs a game-initialized event when
 * the scene starts. When a promo award message arrives, it parses the JSON payload and opens the
 * install URL it contains.
 */
using System.Collections.Generic;
using Kongregate;
using Pelsara.Mirage.SceneManagement;
using UnityEngine;

namespace Pelsara.Mirage.Analytics
{
    public class CrossPromotionManager : MonoBehaviour, IOnGameSceneStart
    {
        private class PromoAwardData
        {
            public string promoId;
            public string item;
            public string currency;
            public int amount;
            public string installUrl;
        }

        private PromoAwardData promoAwardData;

        public void OnGameSceneStart()
        {
            // Removed first, so a repeated scene start keeps a single subscription.
            KongregateManager.eventPanelMessage -= OnKongregateEvent;
            KongregateManager.eventPanelMessage += OnKongregateEvent;

            var kongAPI = KongregateAPI.GetAPI();
            var kongAnalytics = kongAPI.Analytics;

            // The event is sent with an empty attribute dictionary.
            kongAnalytics.AddEvent("swrve.game_initialized", new Dictionary<string, object>());
        }

        private void OnKongregateEvent(string eventName, string payload)
        {
            if (eventName != "KONG_API_EVENT_PROMO_AWARD")
                return;

            // JsonUtility fills the fields of PromoAwardData by matching their names to the
            // payload's JSON keys. The parsed result replaces any earlier award.
            promoAwardData = JsonUtility.FromJson<PromoAwardData>(payload);
            Application.OpenURL(promoAwardData.installUrl);
        }



    }
}

/*
 * Sends custom Unity Analytics events that share a set of device fields. The constructor gathers
 * the device model, type, name and operating system once; SendLatency copies those fields into a
 * fresh dictionary, adds the uptime and latency values, and passes the result to
 * Analytics.CustomEvent.
 */
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core;
using UnityEngine;
using UnityEngine.Analytics;

namespace Pelsara.Mirage.Analytics
{
    public class UnityAnalyticService
    {
        private Dictionary<string, object> baseData;

        public UnityAnalyticService()
        {
            // populate base data;
            baseData = new Dictionary<string, object>();
            baseData.Add("deviceModel", SystemInfo.deviceModel);
            baseData.Add("deviceType", SystemInfo.deviceType);
            baseData.Add("deviceName", SystemInfo.deviceName);
            baseData.Add("os", SystemInfo.operatingSystem);
        }
        public void SendLatency(int latency, float timeSinceBoot)
        {
            // Copying keeps baseData unchanged, so repeated calls never hit a duplicate-key error
            // from Add.
            var data = this.baseData.ToDictionary(entry => entry.Key, entry => entry.Value);
            data.Add("timeSinceStartup", timeSinceBoot);
            data.Add("latency", latency);
            this.Send("latency", data);
        }

        private void Send(string eventName, IDictionary<string, object> eventData)
        {
            UnityEngine.Analytics.Analytics.CustomEvent(eventName, eventData);
        }
    }
}

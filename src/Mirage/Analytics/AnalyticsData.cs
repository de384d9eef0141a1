using Pelsara.Mirage.Data;
using UnityEngine;

namespace Pelsara.Mirage.Analytics
{
    /// <summary>
    /// The analytics values kept on the device, stored under AnalyticsDataKey.
    /// </summary>
    public class AnalyticsData : DataStorage<AnalyticsDataKey>
    {
        /// <summary>
        /// Runs on load and sets up storage under this fixed key.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        private static void Initialize()
        {
            Initialize("MIRAGE_ANALYTICS_DATA");
        }
    }
}

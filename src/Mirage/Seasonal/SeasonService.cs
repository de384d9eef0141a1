/*
 * Works out the current season from the server startup config and lets listeners wait for it.
 * Initialize runs once: it loads the SeasonData asset, resolves the season name from the general
 * config to a SeasonDataItem, marks itself initialized and dispatches OnInitialized. The add
 * accessor dispatches handlers added after initialization immediately, so subscribers do not
 * depend on when Initialize runs.
 */
using Pelsara.Mirage.Multiplayer;
using Pelsara.Framework.Enums;
using System;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;

namespace Pelsara.Mirage.Seasonal
{
    public class SeasonService
    {
        private const string SEASON_VISUALS_KEY = "current-event-visuals";

        private SeasonDataItem currentSeason;

        public event Action OnInitialized
        {
            add
            {
                onInitialized += value;

                if (initialized)
                {
                    value.Dispatch();
                }
            }
            remove
            {
                onInitialized -= value;
            }
        }
        private event Action onInitialized;
        private bool initialized;

		public void Initialize(ServerStartupData startupData)
        {
            if (initialized)
            {
                Debug.LogWarning("The service was already initialized.");
                return;
            }

            var all = UnityEngine.Resources.Load<SeasonData>("Seasons/SeasonData");

            // Without the asset the service stays uninitialized, so OnInitialized handlers are not
            // dispatched by this call.
            if (all == null)
            {
                return;
            }

			// When the key is absent, currentSeason stays unset, so IsSeason holds only for an
			// argument equal to null.
			if (startupData.GeneralConfig.ContainsKey(SEASON_VISUALS_KEY))
            {
				currentSeason = Enum<SeasonDataItem>.GetEnumItemByName(startupData.GeneralConfig[SEASON_VISUALS_KEY]);
            }

            initialized = true;
            onInitialized.Dispatch();
        }

        public bool IsSeason(SeasonDataItem season)
        {
            return currentSeason == season;
        }
    }
}

/*
 * Serves card templates from a dictionary filled by server startup data. Initialize copies the
 * startup templates once; a second call only logs a warning. AddCardTemplate can add or replace
 * entries at any time, and lookups log a warning while uninitialized but still search whatever is
 * stored.
 */
using System;
using System.Collections.Generic;
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Multiplayer;
using UnityEngine;

namespace Pelsara.Mirage.Client
{
    public class RemoteCardConfigManager : ICardConfigManager
    {
        private bool initialized;
        private Dictionary<string, CardTemplate> cardTemplatePerCardID = new Dictionary<string, CardTemplate>();

        public RemoteCardConfigManager() { }

        public void Initialize(ServerStartupData startupData)
        {
            if (initialized)
            {
                Debug.LogWarning("The service was already initialized.");
                return;
            }

            for (int i = 0; i < startupData.CardTemplates.Count; i++)
            {
                // Duplicate ids keep the last template in the list.
                cardTemplatePerCardID[startupData.CardTemplates[i].Id] = startupData.CardTemplates[i];
            }

            initialized = true;
        }


        private void CheckInitialization()
        {
            if (!initialized)
            {
                Debug.LogWarning("The Card Data Manager wasn't initialized, no data known!");
            }
        }

        public void AddCardTemplate(CardTemplate cardTemplate)
        {
            cardTemplatePerCardID[cardTemplate.Id] = cardTemplate;
        }

        public CardTemplate GetCardTemplate(string templateId, int level = 1)
        {
            // Null, empty and empty-Guid ids count as no template and return null before the
            // initialization check.
            if (string.IsNullOrEmpty(templateId) || templateId == Guid.Empty.ToString())
                return null;

            CheckInitialization();

            if (!cardTemplatePerCardID.TryGetValue(templateId, out var cardTemplate))
                return null;

            // CardTemplate is a class, so this sets Level on the one shared instance; after asking
            // for level 3 and then level 1, every holder of that template sees level 1.
            cardTemplate.Level = level;

            return cardTemplate;
        }

        public List<CardTemplate> GetAllCardTemplates()
        {
            CheckInitialization();

            var outCardTemplates = new List<CardTemplate>();
            
            foreach (var cardTemplate in cardTemplatePerCardID.Values)
            {
                // Non-collectible templates are left out here, though GetCardTemplate still
                // returns them.
                if(!cardTemplate.Collectible)
                    continue;

                outCardTemplates.Add(cardTemplate);
            }

            return outCardTemplates;
        }
    }
}

/*
 * Card ability for one card level, holding its trigger type and modifier JSON and building a
 * localized description on first request. The description stays cached until the localization
 * service raises a language change. That change clears the cache and drops the handler, so the
 * next read parses and subscribes again.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Mirage.Utilities;
using Obbetro;
using UnityEngine;

namespace Pelsara.Mirage.Configs.Cards
{

    public class Ability
    {

        AbilityTriggerType triggerType;
        string description;
        JSONObject modifierConfig;
        string cardId;
        int level;

        ServiceReference<ILocalizationService> localization;

        public Ability(string cardId,
                       int level,
                       AbilityTriggerType triggerType,
                       JSONObject modifierConfig)
        {
            this.cardId = cardId;
            this.level = level;
            this.triggerType = triggerType;
            this.modifierConfig = modifierConfig;
        }

        public AbilityTriggerType TriggerType
        {
            get { return triggerType; }
        }

        public string Description
        {
            get
            {
                // Null means not yet built or cleared by OnLanguageChanged. The empty string from
                // the no-ability case counts as cached.
                if (description == null)
                {
                    description = ParseDescription();
                }

                return description;
            }
        }

        public JSONObject ModifierConfig
        {
            get { return modifierConfig; }
        }

        string ParseDescription()
        {
            // Subscribes before reading so a later language change clears the cache. The lookup
            // key is cardId-text-level-N upper-cased; for example, card "abc" at level 2 reads
            // "ABC-TEXT-LEVEL-2".
            localization.Reference.OnLanguageChangeEvent += OnLanguageChanged;

            // get text
            string text = localization.Reference.GetString(string.Format("{0}-text-level-{1}", cardId, level).ToUpper());

            // invalid text
            if (text == "{no-ability}")
            {
                // Returns before any formatting, leaving the language-change handler subscribed.
                return string.Empty;
            }

            // inject values
            text = JSONStringFormatter.Format(text, modifierConfig, "UNKNOWN");

            // color values
            Color colorInjection = Color.white;
            // Digits, and text between asterisks, in the formatted string are coloured white.
            // Placeholders with no value in modifierConfig were filled with "UNKNOWN" just above.
            text = text.ColorDigits(colorInjection);
            text = text.ColorBetweeenCharacters(colorInjection, '*');

            return text;
        }

        void OnLanguageChanged(ILocalizationService localization)
        {
            // Unsubscribing here keeps one pending handler per parse, since ParseDescription
            // subscribes again when next called.
            localization.OnLanguageChangeEvent -= OnLanguageChanged;
            description = null;
        }
    }
}

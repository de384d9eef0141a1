/*
 * Variant of TextButtonSubPrefab that treats the serialized text as a localization key. It sets
 * the translated label on instantiation and again on every language change until the object is
 * destroyed.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Buttons
{
    public class LocalizedTextButtonSubPrefab : TextButtonSubPrefab
    {
        private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();

        public override void OnInstantiate()
        {
            // Outside play mode nothing is applied, not even the sprite, so the localization
            // service is never touched in the editor.
            if (!Application.isPlaying)
            {
                return;
            }

            localization.Reference.OnLanguageChangeEvent += OnLanguageChanged;
            OnLanguageChanged(localization.Reference);
            Instance.SetImage(sprite);
        }

        private void OnDestroy()
        {
            localization.Reference.OnLanguageChangeEvent -= OnLanguageChanged;
        }

        private void OnLanguageChanged(ILocalizationService localization)
        {
            Instance.SetText(localization.GetString(text));
        }
    }
}

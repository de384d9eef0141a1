/*
 * Spawns an InputField through SubPrefab, pushes the serialized placeholder text into it once it
 * exists, and passes GetText through to the spawned instance.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization.UI;
using Pelsara.Framework.SubPrefab;
using Pelsara.Mirage.Audio;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Buttons
{
    public class InputFieldSubPrefab : SubPrefab<InputField>
    {
        [SerializeField]
        protected string placeholderText;
        
        public override void OnInstantiate()
        {
            this.Instance.SetPlaceholderText(placeholderText);

        }

        public string GetText()
        {
            return Instance.GetText();
        }

    }
}

/*
 * Wraps a TMP_InputField so other code can read and write its text, set its placeholder and hear
 * about edits through OnInputChangedEvent. InputFieldData carries the placeholder that SetData
 * applies.
 */
using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Localization.UI;
using Pelsara.Framework.UserInterface;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Buttons
{
    public class InputField : MonoBehaviour
    {
        private ServiceReference<ILocalizationService> localization;

        [SerializeField]
        private TMP_InputField inputField;
        
        public event Action<string> OnInputChangedEvent;
        
        public void Awake()
        {
            // Forwards every value change of the wrapped field to OnInputChangedEvent, passing the
            // new text.
            this.inputField.onValueChanged.AddListener(newValue =>
            {
                OnInputChangedEvent.Dispatch(newValue);
            });
        }
        
        /// <summary>
        /// Returns early when no input field is assigned; a null or empty value sets the
        /// placeholder to an empty string.
        /// </summary>
        public void SetPlaceholderText(string placeholderText)
        {
            if (this.inputField == null)
            {
                return;
            }

            (this.inputField.placeholder as TMP_Text).text = !string.IsNullOrEmpty(placeholderText) ? placeholderText : string.Empty;
        }

        public void SetData(InputFieldData inputFieldData)
        {
            this.SetPlaceholderText(inputFieldData.PlaceholderText);
        }

        public string GetText()
        {
            return this.inputField.text;
        }

        public void SetText(string text)
        {
            this.inputField.text = text;
        }

        /// <summary>
        /// Clears only the placeholder; any text already in the field stays.
        /// </summary>
        public void ResetData()
        {
            this.SetPlaceholderText(string.Empty);
        }
    }

    public class InputFieldData
    {
        public InputFieldData(string placeholderText = null, bool localize = true)
        {
            this.PlaceholderText = placeholderText;
        }

        public string PlaceholderText { get; private set; }

        public bool Localize { get; internal set; }
    }
}

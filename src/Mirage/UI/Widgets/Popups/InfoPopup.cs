/*
 * Shows a modal message popup that is set up entirely from an InfoPopup.Data object. Display
 * copies its title, message, up to two buttons and an optional input field into child widgets, and
 * keeps the data so later clicks can find their callbacks. Awake wires the close button and the
 * two buttons once. Their handlers read the stored data, so Display must run before any click or
 * back press reaches the popup. The back button is routed to whichever visible action counts as
 * leaving the popup.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Widgets.Windows;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Popups
{
    public class InfoPopup : MonoBehaviour, IOnBackButtonPressed
    {
        [SerializeField] private TextMeshProUGUI messageText;
        [SerializeField] private PopupWindowSubPrefab popupWindow;
        [SerializeField] private TextButtonSubPrefab button1;
        [SerializeField] private TextButtonSubPrefab button2;
        [SerializeField] private InputFieldSubPrefab inputField;

        [Header("Default Button Data Settings")]
        [SerializeField] private Color defaultImageColor;
        [SerializeField] private Color defaultLabelColor;
        [SerializeField] private Sprite defaultButtonBackground;

        private Data displayedData;

        private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();

        /// <summary>
        /// Returns the field's text even when Display hid the input field, so callers should only
        /// rely on it when their Data supplied an InputField.
        /// </summary>
        public string GetInputFieldText()
        {
            return inputField.GetText();
        }

        /// <summary>
        /// Reports the close button's live state, which Display sets from Data.ShowCloseButton.
        /// </summary>
        public bool CloseButtonActive { get { return popupWindow.Instance.CloseButton.isActiveAndEnabled; } }

        void Awake()
        {
            popupWindow.Instance.CloseButton.onClick.AddListener(OnCloseButtonClick);
            button1.Instance.Button.onClick.AddListener(OnButton1Click);
            button2.Instance.Button.onClick.AddListener(OnButton2Click);
        }

        private void OnCloseButtonClick()
        {
            displayedData.CloseCallback.Dispatch();
        }

        private void OnButton1Click()
        {
            if (displayedData.Button1 != null)
            {
                displayedData.Button1.Callback.Dispatch();
            }
        }

        private void OnButton2Click()
        {
            if (displayedData.Button2 != null)
            {
                displayedData.Button2.Callback.Dispatch();
            }
        }

        private void OnButton3Click()
        {
            if (displayedData.Button3 != null)
            {
                displayedData.Button3.Callback.Dispatch();
            }
        }

        public void Display(Data data)
        {
            displayedData = data;

            // The title is always passed through localization, unlike the message below, which is
            // shown exactly as given.
            popupWindow.Instance.SetText(localization.Reference.GetString(data.Title));

            messageText.text = data.Message;

            // Data.ShowCloseButton is true only when a close callback was supplied, so the close
            // button never appears without something to dispatch.
            popupWindow.Instance.CloseButton.gameObject.SetActive(data.ShowCloseButton);

            // Button 1
            button1.gameObject.SetActive(data.Button1 != null);

            if (data.Button1 != null)
            {
                // Null fields in the button data fall back to the inspector defaults: the
                // background through ??, and the label and image colours through the nullable
                // check and cast. The image itself has no default and is passed through as given.
                button1.Instance.SetBackground(data.Button1.Background ?? defaultButtonBackground);
                button1.Instance.SetText(data.Button1.Localize ? localization.Reference.GetString(data.Button1.Label) : data.Button1.Label);
                button1.Instance.SetLabelColor(data.Button1.LabelColor == null ? defaultLabelColor : (Color)data.Button1.LabelColor);
                button1.Instance.SetImage(data.Button1.Image);
                button1.Instance.SetImageColor(data.Button1.ImageColor == null ? defaultImageColor : (Color)data.Button1.ImageColor);
            }

            // Button 2
            button2.gameObject.SetActive(data.Button2 != null);

            if (data.Button2 != null)
            {
                button2.Instance.SetBackground(data.Button2.Background ?? defaultButtonBackground);
                button2.Instance.SetText(data.Button2.Localize ? localization.Reference.GetString(data.Button2.Label) : data.Button2.Label);
                button2.Instance.SetLabelColor(data.Button2.LabelColor == null ? defaultLabelColor : (Color)data.Button2.LabelColor);
                button2.Instance.SetImage(data.Button2.Image);
                button2.Instance.SetImageColor(data.Button2.ImageColor == null ? defaultImageColor : (Color)data.Button2.ImageColor);
            }

            // The input field is shown only when the data carries InputFieldData, and its
            // placeholder is localized when that data asks for it.
            inputField.gameObject.SetActive(data.InputField != null);

            if (data.InputField != null)
            {
                inputField.Instance.SetPlaceholderText(data.InputField.Localize ? localization.Reference.GetString(data.InputField.PlaceholderText) : data.InputField.PlaceholderText);
            }
        }

        /// <summary>
        /// Chooses one action in priority order. The close callback runs first when a close button
        /// was requested. Otherwise button 2 runs, then button 1, each only if its data exists and
        /// its widget is active in the hierarchy. For example, a popup with two buttons and no
        /// close callback runs button 2's callback. With no buttons and no close callback, the
        /// press does nothing.
        /// </summary>
        public void OnBackButtonPressed()
        {
            if (displayedData.ShowCloseButton)
            {
                OnCloseButtonClick();
            }
            else if (displayedData.Button2 != null && button2.Instance.gameObject.activeInHierarchy)
            {
                OnButton2Click();
            }
            else if (displayedData.Button1 != null && button1.Instance.gameObject.activeInHierarchy)
            {
                OnButton1Click();
            }
        }

        /// <summary>
        /// Immutable description of one popup. ShowCloseButton is not passed in but derived from
        /// whether closeCallback is non-null.
        /// </summary>
        public class Data
        {
            public Data(string title, string message, ButtonData button1 = null, ButtonData button2 = null, InputFieldData inputField = null, Action closeCallback = null)
            {
                Title = title;
                Message = message;

                Button1 = button1;
                Button2 = button2;

                InputField = inputField;

                ShowCloseButton = closeCallback != null;
                CloseCallback = closeCallback;
            }

            public string Title { get; private set; }
            public string Message { get; private set; }
            public ButtonData Button1 { get; private set; }
            public ButtonData Button2 { get; private set; }
            public ButtonData Button3 { get; private set; }

            public InputFieldData InputField { get; private set; }
            public bool ShowCloseButton { get; private set; }
            public Action CloseCallback { get; private set; }
        }
    }
}

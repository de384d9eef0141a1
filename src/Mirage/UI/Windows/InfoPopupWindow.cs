/*
 * A single popup window that queues title, message and button data and shows one entry at a time.
 * The static helpers build button sets and all go through the static Show. Show wraps each
 * button's callback so it runs the original, then closes the window if the button's CloseWindow
 * flag is set. The instance Show enqueues data and displays it at once only when nothing is
 * showing. When the window is hidden, the next queued entry appears after a 0.3 s delay, or the
 * busy flag is cleared if the queue is empty.
 */
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;
namespace Pelsara.Mirage.UI.Windows
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Framework.Core;
    using Framework.Routines;
    using Framework.UserInterface;
    using Promises;
    using Widgets.Buttons;

    using UnityEngine;
    using Data = Widgets.Popups.InfoPopup.Data;

    public class InfoPopupWindow : Window, IOnWindowHidden
    {
        [SerializeField]
        private InfoPopupSubprefab infoPopup;

        [Header("Predefined button data")]

        [SerializeField]
        private ButtonData kongButton;

        private Queue<Data> displayDataQueue = new Queue<Data>();
        private Routine showNextPopupRoutine;
        private bool isShowingData = false;

        private const string CONFIRM_LABEL = "generic_confirm";
        private const string ACCEPT_LABEL = "generic_accept";
        private const string CANCEL_LABEL = "generic_cancel";
        private const string DISCARD_LABEL = "generic_discard";

        public static ButtonData KongButtonData
        {
            get
            {
                var infoPopup = ServiceLocator.Service<IWindowService>.Instance.GetWindow<InfoPopupWindow>();
                return infoPopup.kongButton.Copy();
            }
        }

        public bool HasCloseButton
        {
            get
            {
                return infoPopup.Instance.CloseButtonActive;
            }
        }

        public static void ShowMessage(string title, string message)
        {
            // Passes closeButton as true, so no quit button is added, unlike ShowBlockingMessage
            // below.
            Show(title, message, null, null, null, true);
        }

        public static void ShowBlockingMessage(string title, string message)
        {
            // With no buttons and no close button, Show adds a quit button that calls
            // Application.Quit, so the player can only leave this message by quitting.
            Show(title, message);
        }

        public static IPromise ShowConfirmOrClose(string title, string message, Action confirmCallback = null)
        {
            // Resolves on either confirm or close, so the promise signals that the popup was
            // dismissed, not which choice was made.
            var promise = new Promise();
            Show(title, message, new ButtonData(CONFIRM_LABEL, callback: () =>
            {
                confirmCallback.Dispatch();
                promise.Resolve();
            }), null, null, true, closeCallback: ()=>
            {
                promise.Resolve();
            });

            return promise;
        }

        public static void ShowButtonOrClose(string title, string message, ButtonData button1)
        {
            Show(title, message, button1, null, null, true);
        }

        public static void ShowConfirmOrCancel(string title, string message, Action confirmCallback, Action cancelCallback = null)
        {
            Show(title, message, new ButtonData(CONFIRM_LABEL, callback: confirmCallback), new ButtonData(CANCEL_LABEL, callback: cancelCallback));
        }

        public static void ShowAcceptOrDiscard(string title, string message, Action confirmCallback, Action dicardCallback)
        {
            Show(title, message, new ButtonData(ACCEPT_LABEL, callback: confirmCallback), new ButtonData(DISCARD_LABEL, callback: dicardCallback), closeButton: true);
        }

        public static IPromise<string> ShowInputField(string title, string message, InputFieldData inputFieldData)
        {
            var promise = new Promise<string>();
            var windowService = ServiceLocator.Service<IWindowService>.Instance;
            var infoPopup = windowService.GetWindow<InfoPopupWindow>();

            Show(title, message, new ButtonData(CONFIRM_LABEL, callback: () =>
            {
                // Reads the typed text when confirm is pressed; cancel instead rejects with a
                // plain Exception.
                promise.Resolve(infoPopup.infoPopup.Instance.GetInputFieldText());
            }), new ButtonData(CANCEL_LABEL, callback: () =>
            {
                promise.Reject(new Exception());
            }), inputFieldData);

            return promise;
        }

        public static void Show(string title, string message, ButtonData button1 = null, ButtonData button2 = null, InputFieldData inputField = null, bool closeButton = false, Action closeCallback = null)
        {
            var windowService = ServiceLocator.Service<IWindowService>.Instance;
            var infoPopup = windowService.GetWindow<InfoPopupWindow>();

            // The wrapper reads Callback and CloseWindow from the button passed in, not from
            // button1Data, whose Callback it replaces.
            var button1Data = button1 != null ? button1.Copy() : button1;
            if(button1Data != null)
                button1Data.Callback = () =>
                {
                    button1.Callback.Dispatch();
                    if(button1.CloseWindow) infoPopup.Close();
                };

            var button2Data = button2 != null ? button2.Copy() : button2;
            if(button2Data != null)
                button2Data.Callback = () =>
                {
                    button2.Callback.Dispatch();
                    if(button2.CloseWindow) infoPopup.Close();
                };

            // Tests the caller's arguments, so a dialog with neither buttons nor a close button
            // gets a quit button in the second slot.
            if(button1 == null && button2 == null && !closeButton)
                button2Data = new ButtonData("generic_quit", callback: () => { Application.Quit(); });

            var infoPopupCloseCallback = new Action(() =>
            {
                closeCallback.Dispatch();
                infoPopup.Close();
            });

            // The close callback is passed only when closeButton is true; otherwise the popup
            // receives null for it.
            infoPopup.Show(new Data(title, message, button1Data, button2Data, inputField, closeButton ? infoPopupCloseCallback : null));
        }

		public static void Hide()
		{
			var windowService = default(ServiceLocator.ServiceReference<IWindowService>);
			var infoPopup = windowService.Reference.GetWindow<InfoPopupWindow>();

			infoPopup.Close();
		}

        private void Show(Data data)
        {
            displayDataQueue.Enqueue(data);

            // While a popup is up, new data waits in the queue until OnWindowHidden starts the
            // next entry.
            if(!isShowingData)
                Display(displayDataQueue.Dequeue());
        }

        private void Display(Data data)
        {
            // Set before opening, so any Show call from here on queues its data instead of
            // displaying over this entry.
            isShowingData = true;
            infoPopup.Instance.Display(data);
            Open();
        }
        
        public void OnWindowHidden()
        {
            StartShowNextDataRoutine();
        }

        private void StartShowNextDataRoutine()
        {
            if(displayDataQueue.Count == 0)
            {
                isShowingData = false;
                return;
            }
            
            // Any earlier delayed display is stopped, so only one routine dequeues the next entry.
            if(showNextPopupRoutine != null)
                showNextPopupRoutine.Stop();
            showNextPopupRoutine = Routine.Start(showNextPopupEnumerator());
        }

        private IEnumerator showNextPopupEnumerator()
        {
            // The 0.3 s pause falls between one popup hiding and the next one opening.
            yield return new WaitForSeconds(.3f);
            Display(displayDataQueue.Dequeue());
        }
    }
}

/*
 * Listens to Obbetro client error and connection events while its window lives and reacts with
 * popups. A 503 error logs the client out and shows a maintenance message. A failed connection
 * rejects any pending reconnect promise and offers a reconnect button. That button creates a new
 * promise, shows it in a status window and refreshes the token. A later successful connection
 * resolves that promise.
 */
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;
namespace Pelsara.Mirage.UI.Windows.InfoPopup
{
    using Framework.Localization;
    using Framework.UserInterface;
    using Framework.Core;
    using Mirage.Multiplayer;
    using Obbetro;
    using Promises;
    using Widgets.Buttons;
    using System;

    using UnityEngine;

    public class NetworkErrorHandler : MonoBehaviour, IOnWindowInitialized
    {
        private Promise reconnectPromise;

        public void OnWindowInitialized(Window window)
        {
            // Subscribed on window init and removed in OnDestroy, so the static events stop
            // calling this handler once it is destroyed.
            ObbetroClientEventManager.ErrorEvent += OnErrorEvent;
            ObbetroClientEventManager.ConnectedEvent += OnConnectedEvent;
        }

        private void OnDestroy()
        {
            ObbetroClientEventManager.ErrorEvent -= OnErrorEvent;
            ObbetroClientEventManager.ConnectedEvent -= OnConnectedEvent;
        }

        private void OnErrorEvent(int errorCode, string errorMessage)
        {
            switch(errorCode)
            {
                case 503: // Service is down

                    ServiceLocator.Service<IObbetroClient>.Instance.Logout();
                    var localization = ServiceLocator.Service<ILocalizationService>.Instance;
                    InfoPopupWindow.Show("MAINTENANCE MODE", localization.GetString("maintenance-mode-message"));
                    break;
            }
        }

        private void OnConnectedEvent(bool success, string message)
        {
            if(success)
            {
                // Only the reconnect button sets this, so a connect event with no pending attempt
                // changes nothing here.
                if(reconnectPromise != null)
                {
                    reconnectPromise.Resolve();
                    reconnectPromise = null;
                }
            }
            else
            {
                if(reconnectPromise != null)
                {
                    reconnectPromise.Reject(new Exception("Could not reconnect"));
                    reconnectPromise = null;
                }
                
                Action onButtonClick = () =>
                {
                    reconnectPromise = new Promise();
                    StatusWindow.Show(reconnectPromise, true);
                    // If the token refresh fails, the handler reruns its own failure path. That
                    // rejects the promise just made and shows the lost-connection popup again.
                    ConnectionFlow.RefreshToken().Catch((ex) =>
                    {
                        OnConnectedEvent(false, string.Empty);
                    });
                };

                var localization = ServiceLocator.Service<ILocalizationService>.Instance;
                InfoPopupWindow.Show(string.Empty, localization.GetString("lost-connection-message"), new ButtonData("reconnect-button", callback: onButtonClick));
            }
            
        }
    }
}

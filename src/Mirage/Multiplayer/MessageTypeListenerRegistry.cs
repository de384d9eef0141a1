/*
 * Fans out each incoming socket message type to any number of typed callbacks. The first Subscribe
 * for a type registers one handler with the socket client, and that handler loops over the type's
 * shared list. Later calls only append to that list, so the client sees each type once.
 */
using System;
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Obbetro;
using UnityEngine;

namespace Pelsara.Mirage.Multiplayer
{
    public static class MessageTypeListenerRegistry
    {
        private static Dictionary<SocketReceiveMessageType, List<Action<object>>> subscriptions =
            new Dictionary<SocketReceiveMessageType, List<Action<object>>>();

        private static ServiceReference<IObbetroClient> socketClient = new ServiceReference<IObbetroClient>();

        public static void Subscribe<TMessage>(SocketReceiveMessageType messageType, Action<TMessage> callback)
        {
            List<Action<object>> subscriptionsForMessage;

            if (!subscriptions.TryGetValue(messageType, out subscriptionsForMessage))
            {
                subscriptionsForMessage = new List<Action<object>>();

                // The handler captures the list itself, so callbacks added after this registration
                // are still reached.
                socketClient.Reference.On<TMessage>((int)messageType, (message) => {
                    for (var i = 0; i < subscriptionsForMessage.Count; i++)
                        subscriptionsForMessage[i](message);
                });

                subscriptions[messageType] = subscriptionsForMessage;
            }

            subscriptionsForMessage.Add((messageRaw) =>
            {
                TMessage message;
                // A failed cast is logged and only this callback is skipped, while the others in
                // the list still run.
                try
                {
                    message = (TMessage)messageRaw;
                }
                catch (Exception)
                {
                    Debug.LogErrorFormat("Could not cast message {0} to type {1} as requested by the Listener!",
                        messageRaw.GetType(), typeof(TMessage));
                    return;
                }

                callback(message);
            });
        }
    }
}

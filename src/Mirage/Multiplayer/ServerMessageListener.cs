/*
 * Turns raw socket messages into parsed values and hands them to registered callbacks. Subclasses
 * name a message type and supply ParseMessage, and Initialize subscribes Invoke through
 * MessageTypeListenerRegistry. MultiplayerService calls Initialize once, when it first creates a
 * listener of a given type. A message that fails to parse is dropped, the default callback runs
 * only when both callback lists are empty, and then typed callbacks run before parameterless ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    public abstract class ServerMessageListener
    {
        /// <summary>
        /// Parameterless callbacks shared by every variant: they run after the typed ones and count
        /// toward suppressing the default callback.
        /// </summary>
        protected List<Action> genericCallbacks = new List<Action>();

        /// <summary>
        /// Selects which registry entry Initialize subscribes to.
        /// </summary>
        protected abstract SocketReceiveMessageType socketMessageType { get; }


        public void AddCallback(Action callback)
        {
            genericCallbacks.Add(callback);
        }

        public void RemoveCallback(Action callback)
        {
            genericCallbacks.Remove(callback);
        }

        /// <summary>
        /// Does nothing here, while the generic variants override it to subscribe with the
        /// registry, so calling it twice would deliver each message twice.
        /// </summary>
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Iterates over a copy, so a callback that removes itself, as ListenOnce's reset does,
        /// doesn't alter the list being walked.
        /// </summary>
        protected void Invoke()
        {
            genericCallbacks.ToList().ForEach(callback => callback());
        }
    }

    public abstract class ServerMessageListener<T> : ServerMessageListener
    {
        /// <summary>
        /// Used only when no callback of either kind is registered.
        /// </summary>
        protected Action<T> defaultCallback;

        protected List<Action<T>> callbacks = new List<Action<T>>();

        public void SetDefaultCallback(Action<T> callback)
        {
            defaultCallback = callback;
        }

        /// <summary>
        /// Inserting at the front, together with the backward loop in Invoke, runs callbacks in the
        /// order they were added: adding A then B gives [B, A], walked from index 1 down, so A runs
        /// first.
        /// </summary>
        public void AddCallback(Action<T> callback)
        {
            callbacks.Insert(0, callback);
        }

        public void RemoveCallback(Action<T> callback)
        {
            callbacks.Remove(callback);
        }
    }

    public abstract class ServerMessageListener<TMessage, T> : ServerMessageListener<T>
    {
        protected abstract bool ParseMessage(TMessage message, out T obj);

        public override void Initialize()
        {
            MessageTypeListenerRegistry.Subscribe<TMessage>(
                socketMessageType,
                Invoke
                );
        }

        public void Invoke(TMessage message)
        {
            T parsedMessage;
            // A message that fails to parse reaches no callback, not even the default.
            if (!ParseMessage(message, out parsedMessage))
            {
                return;
            }

            var genericCallbacksIsEmpty = genericCallbacks.IsEmpty();
            var callbacksIsEmpty = callbacks.IsEmpty();
            if (genericCallbacksIsEmpty && callbacksIsEmpty)
            {
                defaultCallback.Dispatch(parsedMessage);
            }

            // Walking backward means a callback that removes itself at index i leaves the lower
            // indices, still to be visited, in place; ListenOnce removes its callback during the
            // call.
            for (var i = callbacks.Count - 1; i >= 0; i--)
                callbacks[i](parsedMessage);

            base.Invoke();
        }
    }

    public abstract class ServerMessageListener<TMessage, T1, T2> : ServerMessageListener
    {
        /// <summary>
        /// Subclasses fill both outputs and return false to drop the message.
        /// </summary>
        protected abstract bool ParseMessage(TMessage message, out T1 obj1, out T2 obj2);

        protected Action<T1, T2> defaultCallback;

        protected List<Action<T1, T2>> callbacks = new List<Action<T1, T2>>();

        public override void Initialize()
        {
            MessageTypeListenerRegistry.Subscribe<TMessage>(
                socketMessageType,
                Invoke
                );
        }

        public void SetDefaultCallback(Action<T1, T2> callback)
        {
            defaultCallback = callback;
        }

        public void AddCallback(Action<T1, T2> callback)
        {
            // Unlike the one-value variant this appends, so with the backward loop the most
            // recently added callback runs first.
            callbacks.Add(callback);
        }

        public void RemoveCallback(Action<T1, T2> callback)
        {
            callbacks.Remove(callback);
        }

        public void Invoke(TMessage message)
        {
            T1 obj1;
            T2 obj2;
            if (!ParseMessage(message, out obj1, out obj2))
            {
                return;
            }

            // Also counts the parameterless callbacks from the base class, so a single
            // AddCallback(Action) suppresses the default.
            var genericCallbacksIsEmpty = genericCallbacks.IsEmpty();
            var callbacksIsEmpty = callbacks.IsEmpty();
            if (genericCallbacksIsEmpty && callbacksIsEmpty)
            {
                defaultCallback.Dispatch(obj1, obj2);
            }

            // Newest first: adding A then B runs B, then A.
            for (var i = callbacks.Count - 1; i >= 0; i--)
                callbacks[i](obj1, obj2);

            base.Invoke();
        }
    }

    public abstract class ServerMessageListener<TMessage, T1, T2, T3> : ServerMessageListener
    {
        protected abstract bool ParseMessage(TMessage message, out T1 obj1, out T2 obj2, out T3 obj3);

        protected Action<T1, T2, T3> defaultCallback;

        protected List<Action<T1, T2, T3>> callbacks = new List<Action<T1, T2, T3>>();

        public override void Initialize()
        {
            MessageTypeListenerRegistry.Subscribe<TMessage>(
                socketMessageType,
                Invoke
                );
        }

        public void SetDefaultCallback(Action<T1, T2, T3> callback)
        {
            defaultCallback = callback;
        }

        public void AddCallback(Action<T1, T2, T3> callback)
        {
            // Appends like the two-value variant, so callbacks run newest first.
            callbacks.Add(callback);
        }

        public void RemoveCallback(Action<T1, T2, T3> callback)
        {
            callbacks.Remove(callback);
        }

        public void Invoke(TMessage message)
        {
            T1 obj1;
            T2 obj2;
            T3 obj3;
            if (!ParseMessage(message, out obj1, out obj2, out obj3))
            {
                return;
            }

            var genericCallbacksIsEmpty = genericCallbacks.IsEmpty();
            var callbacksIsEmpty = callbacks.IsEmpty();
            if (genericCallbacksIsEmpty && callbacksIsEmpty)
            {
                // Reached only when both callback lists are empty.
                defaultCallback.Dispatch(obj1, obj2, obj3);
            }

            for (var i = callbacks.Count - 1; i >= 0; i--)
                callbacks[i](obj1, obj2, obj3);

            base.Invoke();
        }
    }

    public abstract class ServerMessageListener<TMessage, T1, T2, T3, T4> : ServerMessageListener
    {
        /// <summary>
        /// Subclasses fill all four outputs, and returning false drops the message before any
        /// callback.
        /// </summary>
        protected abstract bool ParseMessage(TMessage message, out T1 obj1, out T2 obj2, out T3 obj3, out T4 obj4);

        protected Action<T1, T2, T3, T4> defaultCallback;

        protected List<Action<T1, T2, T3, T4>> callbacks = new List<Action<T1, T2, T3, T4>>();

        public override void Initialize()
        {
            MessageTypeListenerRegistry.Subscribe<TMessage>(
                socketMessageType,
                Invoke
                );
        }

        public void SetDefaultCallback(Action<T1, T2, T3, T4> callback)
        {
            defaultCallback = callback;
        }

        public void AddCallback(Action<T1, T2, T3, T4> callback)
        {
            callbacks.Add(callback);
        }

        public void RemoveCallback(Action<T1, T2, T3, T4> callback)
        {
            callbacks.Remove(callback);
        }

        public void Invoke(TMessage message)
        {
            T1 obj1;
            T2 obj2;
            T3 obj3;
            T4 obj4;
            if (!ParseMessage(message, out obj1, out obj2, out obj3, out obj4))
            {
                return;
            }

            var genericCallbacksIsEmpty = genericCallbacks.IsEmpty();
            var callbacksIsEmpty = callbacks.IsEmpty();
            if (genericCallbacksIsEmpty && callbacksIsEmpty)
            {
                defaultCallback.Dispatch(obj1, obj2, obj3, obj4);
            }

            // Backward order, as in the other variants, lets a callback remove itself mid-loop.
            for (var i = callbacks.Count - 1; i >= 0; i--)
                callbacks[i](obj1, obj2, obj3, obj4);

            // Parameterless callbacks run last, after every typed one.
            base.Invoke();
        }
    }
}

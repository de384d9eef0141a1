using System;
using System.Collections;
using System.Collections.Generic;

namespace Promises
{
    /// <summary>
    /// State and settling shared by Promise and Promise&lt;T&gt;. Callbacks run synchronously when
    /// the promise settles, or at once when it already has. Yielding a promise in a coroutine
    /// waits until it settles.
    /// </summary>
    public abstract class PromiseBase : IEnumerator
    {
        private List<Action> onSettled;

        protected Exception Error { get; private set; }

        public PromiseState CurState { get; private set; }

        public void Reject(Exception exception)
        {
            Error = exception;
            Settle(PromiseState.Rejected);
        }

        protected void Settle(PromiseState state)
        {
            if (CurState != PromiseState.Pending)
            {
                throw new InvalidOperationException("The promise is already " + CurState);
            }
            CurState = state;
            List<Action> callbacks = onSettled;
            onSettled = null;
            callbacks?.ForEach(callback => callback());
        }

        /// <summary>
        /// Settles next from this promise once it settles: through onResolved, or onRejected
        /// (given the error) when set, else by passing the rejection on. An exception thrown by
        /// either rejects next.
        /// </summary>
        protected TNext Chain<TNext>(TNext next, Action<TNext> onResolved, Action<TNext, Exception> onRejected = null)
            where TNext : PromiseBase
        {
            Action settle = () =>
            {
                try
                {
                    if (CurState == PromiseState.Resolved)
                    {
                        onResolved(next);
                    }
                    else if (onRejected != null)
                    {
                        onRejected(next, Error);
                    }
                    else
                    {
                        next.Reject(Error);
                    }
                }
                catch (Exception exception) when (next.CurState == PromiseState.Pending)
                {
                    next.Reject(exception);
                }
            };
            if (CurState == PromiseState.Pending)
            {
                (onSettled = onSettled ?? new List<Action>()).Add(settle);
            }
            else
            {
                settle();
            }
            return next;
        }

        /// <summary>
        /// Ends a chain once this promise settles: calls onResolved, or onRejected when set; a
        /// rejection nobody handles and an exception thrown by either callback are logged.
        /// </summary>
        protected void End(Action onResolved, Action<Exception> onRejected)
        {
            Chain(new Promise(), next => { onResolved(); next.Resolve(); }, (next, error) =>
            {
                if (onRejected == null)
                {
                    throw error ?? new Exception("Promise rejected");
                }
                onRejected(error);
                next.Resolve();
            }).Chain(new Promise(), next => { }, (next, error) => UnityEngine.Debug.LogException(error));
        }

        object IEnumerator.Current
        {
            get { return null; }
        }

        bool IEnumerator.MoveNext()
        {
            return CurState == PromiseState.Pending;
        }

        void IEnumerator.Reset()
        {
        }
    }
}

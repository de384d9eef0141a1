using System;

namespace Promises
{
    /// <summary>
    /// A promise of a value, settled by Resolve or Reject.
    /// </summary>
    public class Promise<T> : PromiseBase, IPromise<T>
    {
        private T value;

        public void Resolve(T value)
        {
            this.value = value;
            Settle(PromiseState.Resolved);
        }

        /// <summary>
        /// Calls back with the value; the promise returned resolves with the same value.
        /// </summary>
        public IPromise<T> Then(Action<T> onResolved)
        {
            return Chain(new Promise<T>(), next => { onResolved(value); next.Resolve(value); });
        }

        public IPromise Then(Func<T, IPromise> onResolved)
        {
            return Chain(new Promise(), next => onResolved(value).Done(next.Resolve, next.Reject));
        }

        public IPromise<TResult> Then<TResult>(Func<T, IPromise<TResult>> onResolved)
        {
            return Chain(new Promise<TResult>(), next => onResolved(value).Done(next.Resolve, next.Reject));
        }

        /// <summary>
        /// Handles a rejection; the promise returned then resolves with the default value.
        /// </summary>
        public IPromise<T> Catch(Action<Exception> onRejected)
        {
            return Chain(new Promise<T>(), next => next.Resolve(value), (next, error) => { onRejected(error); next.Resolve(default(T)); });
        }

        public void Done(Action<T> onResolved = null, Action<Exception> onRejected = null)
        {
            End(() => onResolved?.Invoke(value), onRejected);
        }

        public static IPromise<T> Resolved(T value)
        {
            Promise<T> promise = new Promise<T>();
            promise.Resolve(value);
            return promise;
        }

        public static IPromise<T> Rejected(Exception exception)
        {
            Promise<T> promise = new Promise<T>();
            promise.Reject(exception);
            return promise;
        }
    }
}

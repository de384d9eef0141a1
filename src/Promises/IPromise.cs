using System;

namespace Promises
{
    /// <summary>
    /// A result without a value that comes later: callbacks chain on its resolution or rejection.
    /// </summary>
    public interface IPromise
    {
        PromiseState CurState { get; }

        IPromise Then(Action onResolved);

        IPromise Then(Func<IPromise> onResolved);

        IPromise<TResult> Then<TResult>(Func<IPromise<TResult>> onResolved);

        IPromise Then(Action onResolved, Action<Exception> onRejected);

        /// <summary>
        /// Handles a rejection; the promise returned resolves once it is handled.
        /// </summary>
        IPromise Catch(Action<Exception> onRejected);

        /// <summary>
        /// Ends a chain: a rejection nobody handles is logged.
        /// </summary>
        void Done(Action onResolved = null, Action<Exception> onRejected = null);
    }

    /// <summary>
    /// A value that comes later: callbacks chain on its resolution or rejection.
    /// </summary>
    public interface IPromise<T>
    {
        PromiseState CurState { get; }

        IPromise<T> Then(Action<T> onResolved);

        IPromise Then(Func<T, IPromise> onResolved);

        IPromise<TResult> Then<TResult>(Func<T, IPromise<TResult>> onResolved);

        IPromise<T> Catch(Action<Exception> onRejected);

        void Done(Action<T> onResolved = null, Action<Exception> onRejected = null);
    }
}

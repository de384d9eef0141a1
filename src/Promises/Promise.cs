/*
 * Builds the value-less promise on PromiseBase: each Then and Catch makes a new promise linked to
 * this one through Chain. Its callback runs when this one settles, or at once if it already has.
 * Handlers that return a promise settle the next one through that promise's Done. The static
 * helpers make settled promises, combine several, or settle on Routine timers and coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Promises
{
    /// <summary>
    /// A promise without a value, settled by Resolve or Reject.
    /// </summary>
    public class Promise : PromiseBase, IPromise
    {
        public void Resolve()
        {
            // Settling twice throws InvalidOperationException.
            Settle(PromiseState.Resolved);
        }

        public IPromise Then(Action onResolved)
        {
            // A rejection passes straight to the returned promise; an exception from onResolved
            // rejects it.
            return Chain(new Promise(), next => { onResolved(); next.Resolve(); });
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            // The returned promise settles the same way as the promise that onResolved gives back.
            return Chain(new Promise(), next => onResolved().Done(next.Resolve, next.Reject));
        }

        public IPromise<TResult> Then<TResult>(Func<IPromise<TResult>> onResolved)
        {
            return Chain(new Promise<TResult>(), next => onResolved().Done(next.Resolve, next.Reject));
        }

        public IPromise Then(Action onResolved, Action<Exception> onRejected)
        {
            return Chain(new Promise(), next => { onResolved(); next.Resolve(); }, (next, error) => { onRejected(error); next.Resolve(); });
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            // A resolution passes through; a handled rejection resolves the returned promise
            // unless onRejected throws.
            return Chain(new Promise(), next => next.Resolve(), (next, error) => { onRejected(error); next.Resolve(); });
        }

        public void Done(Action onResolved = null, Action<Exception> onRejected = null)
        {
            End(() => onResolved?.Invoke(), onRejected);
        }

        /// <summary>
        /// Rejects this promise with a TimeoutException when it is still pending after the given
        /// seconds.
        /// </summary>
        public IPromise Timeout(float seconds)
        {
            Pelsara.Framework.Routines.Routine.WaitForSeconds(seconds, () =>
            {
                // The pending check keeps the timer from settling a promise twice, which would
                // throw.
                if (CurState == PromiseState.Pending)
                {
                    Reject(new TimeoutException("Promise timed out after " + seconds + " s"));
                }
            });
            return this;
        }

        public static IPromise Resolved()
        {
            Promise promise = new Promise();
            promise.Resolve();
            return promise;
        }

        public static IPromise Rejected(Exception exception = null)
        {
            Promise promise = new Promise();
            promise.Reject(exception);
            return promise;
        }

        /// <summary>
        /// Resolves once every promise has resolved (at once when there are none); rejects with
        /// the first rejection.
        /// </summary>
        public static IPromise All(IEnumerable<IPromise> promises)
        {
            List<IPromise> pending = promises.ToList();
            Promise all = new Promise();
            int left = pending.Count;
            if (left == 0)
            {
                all.Resolve();
            }
            foreach (IPromise promise in pending)
            {
                promise.Done(() =>
                {
                    // Promises that are already settled run these callbacks at once, inside the
                    // loop. Example: with three promises where the second rejects, all rejects
                    // then; the other two resolving only bring left from 3 to 1, and all is no
                    // longer pending anyway.
                    if (--left == 0 && all.CurState == PromiseState.Pending)
                    {
                        all.Resolve();
                    }
                }, error =>
                {
                    if (all.CurState == PromiseState.Pending)
                    {
                        all.Reject(error);
                    }
                });
            }
            return all;
        }

        public static IPromise All(params IPromise[] promises)
        {
            // The cast picks the IEnumerable overload rather than this one.
            return All((IEnumerable<IPromise>)promises);
        }

        /// <summary>
        /// Starts each promise once the one before has resolved; resolves after the last.
        /// </summary>
        public static IPromise Sequence(IEnumerable<Func<IPromise>> promises)
        {
            // Each factory is called only once the chain before it resolves; a rejection skips the
            // rest and rejects the result. With no factories, the resolved start is returned.
            return promises.Aggregate(Resolved(), (chain, next) => chain.Then(next));
        }

        /// <summary>
        /// Runs the coroutine as a Routine and resolves when it has finished.
        /// </summary>
        public static IPromise Routine(IEnumerator routine)
        {
            Promise promise = new Promise();
            // Fully qualified because inside this class the name Routine refers to this method.
            Pelsara.Framework.Routines.Routine.Start(routine).OnFinishedEvent += promise.Resolve;
            return promise;
        }

        public static IPromise RoutineWaitForSeconds(float seconds)
        {
            Promise promise = new Promise();
            Pelsara.Framework.Routines.Routine.WaitForSeconds(seconds, promise.Resolve);
            return promise;
        }
    }
}

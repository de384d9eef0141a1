/*
 * Plays game results one at a time through handlers registered for each result type. Play queues
 * results, and when the queue is idle it first adds a ResultQueueStarted marker. PlayNextInQueue
 * takes the next result, gathers the tasks of its registered handlers into one CompositeResultTask
 * and starts it. When that task finishes, OnCurrentResultTaskFinished starts the next result, or
 * plays ResultQueueFinished once the queue is empty. Listeners are kept in two places: in per-type
 * function lists for playback, and in a flat listener list that lets removal find them by their
 * delegates.
 */
using System;
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.General;
using UnityEngine;
using System.Linq;

namespace Pelsara.Mirage.Client
{
    public abstract class GameResult
    {
        protected GameResult()
        {
        }
    }

    [GameResultTypeForSerializedType("CompositeResult")]
    public class CompositeGameResult : GameResult
    {
        /// <summary>
        /// Child results are copied out of the given list, so later changes to the caller's list do
        /// not reach the composite. A null list gives an empty composite.
        /// </summary>
        private List<GameResult> gameResults = new List<GameResult>();

        public CompositeGameResult(List<GameResult> gameResults = null) : base()
        {
            if (gameResults != null)
            {
                this.gameResults.AddRange(gameResults);
            }
        }

        public int Count
        {
            get { return gameResults.Count; }
        }

        public GameResult this[int index]
        {
            get { return gameResults[index]; }
        }

        public void Add(GameResult gameResult)
        {
            gameResults.Add(gameResult);
        }
    }

    public class GameResultQueue
    {
        private Queue<GameResult> gameResults = new Queue<GameResult>();
        /// <summary>
        /// Set from the first Play until the last queued result finishes. While it is set, Play
        /// only appends to the queue.
        /// </summary>
        private bool playing;
        /// <summary>
        /// Keyed by the exact runtime type of the result, so a listener registered for a base type
        /// does not receive results of its subclasses.
        /// </summary>
        private Dictionary<Type, ResultFunctionList> functionsPerResultType = new Dictionary<Type, ResultFunctionList>();
        private List<ResultListener> resultListenerList = new List<ResultListener>();
        private DateTime resultStartingTime;
        private Routine resultTimeoutRoutine;
        /// <summary>
        /// Starts at MinValue so that the first measured duration always replaces it. Only results
        /// that did not finish during Start are measured.
        /// </summary>
        private TimeSpan longestResultTime = TimeSpan.MinValue;
        private ResultTask currentResultTask;

        public IEnumerable<GameResult> RemainingGameResults
        {
            get { return gameResults.AsEnumerable(); }
        }

        public bool IsPlaying
        {
            get { return playing; }
        }

        public void Play(List<GameResult> newGameResults, bool purgeCurrentResults = false)
        {
            if (newGameResults.IsEmpty())
            {
                return;
            }

            if (!IsPlaying)
            {
                // This inserts into the caller's own list, so the list passed in gains the
                // ResultQueueStarted marker at index 0.
                newGameResults.Insert(0, new ResultQueueStarted());
            }

            // Purging drops results that are still waiting but leaves the one already playing
            // untouched.
            if (purgeCurrentResults)
            {
                this.gameResults.Clear();
            }
            for (int i = 0; i < newGameResults.Count; i++)
            {
                this.gameResults.Enqueue(newGameResults[i]);
            }

            // When already playing, the new results wait behind the current ones and are picked up
            // by OnCurrentResultTaskFinished.
            if (!IsPlaying)
            {
                this.playing = true;
                this.PlayNextInQueue();
            }
        }

        private void PlayNextInQueue()
        {
            CompositeResultTask compositeTask = new CompositeResultTask();
            // The queue is never empty here, because Play calls this only after enqueueing at
            // least one result, and the finish handler checks Count first.
            GameResult result = this.gameResults.Dequeue();
            // The finish handler is attached before Start, and IsFinished is checked after Start,
            // so a task that completes while starting still moves the queue on.
            compositeTask.OnResultTaskFinised += this.OnCurrentResultTaskFinished;
            compositeTask.AddResultTasks(this.PlayGameResult(result));
            this.currentResultTask = compositeTask;
            compositeTask.Start();
            if (!compositeTask.IsFinished)
            {
                // Task hasn't finished right after starting. Add timer
                this.resultStartingTime = DateTime.Now;
                // The timer waits for "result-timeout" seconds from config (5 by default). It only
                // logs an error naming the slow result type and does not stop the task.
                this.resultTimeoutRoutine = Routine.WaitForSeconds(GeneralConfig.GetIntFromConfig("result-timeout", 5), true,
                    delegate
                    {
                        Debug.LogErrorFormat("<color=#B00000>RESULT IS TAKING EXCEPTIONALLY LONG:</color> <color=#FFFFFF>{0}</color>\n",
                                 result.GetType().Name);
                    });
                this.resultTimeoutRoutine.Start();
            }
        }

        private void OnCurrentResultTaskFinished(ResultTask resultTask)
        {
            // A routine exists only if the task outlived Start, so only those results are timed
            // against longestResultTime.
            if (this.resultTimeoutRoutine != null)
            {
                this.resultTimeoutRoutine.Stop();
                this.resultTimeoutRoutine = null;

                TimeSpan timeToComplete = DateTime.Now - this.resultStartingTime;
                if (timeToComplete > this.longestResultTime)
                {
                    this.longestResultTime = timeToComplete;
                }
            }

            // Unsubscribing means a finished task keeps no link back to the queue.
            resultTask.OnResultTaskFinised -= this.OnCurrentResultTaskFinished;
            if (this.gameResults.Count > 0)
            {
                this.PlayNextInQueue();
                return;
            }
            // The flag is cleared before ResultQueueFinished is played, so a listener on that
            // result can call Play and start a new run with its own ResultQueueStarted. This final
            // task is not tracked in currentResultTask and has no timeout.
            this.playing = false;
            CompositeResultTask compositeResultTask = new CompositeResultTask();
            compositeResultTask.AddResultTasks(this.PlayGameResult(new ResultQueueFinished()));

            ResultFinished compositeResultTaskFinished = null;
            // The handler is declared as null first so that the delegate can refer to itself and
            // unsubscribe after its first call.
            compositeResultTaskFinished = delegate (ResultTask _)
            {
                compositeResultTask.OnResultTaskFinised -= compositeResultTaskFinished;
            };
            compositeResultTask.OnResultTaskFinised += compositeResultTaskFinished;
            compositeResultTask.Start();
        }

        private List<ResultTask> PlayGameResult(GameResult gameResult)
        {
            List<ResultTask> tasks = new List<ResultTask>();

            // Composites are flattened recursively, so the tasks of nested children are gathered
            // in child order into one list.
            if (gameResult is CompositeGameResult)
            {
                CompositeGameResult compositeResult = gameResult as CompositeGameResult;
                for (int i = 0; i < compositeResult.Count; i++)
                {
                    tasks.AddRange(this.PlayGameResult(compositeResult[i]));
                }
            }
            else
            {
                Type gameResultType = gameResult.GetType();

                // How many required or optional tasks would the result need.
                int requiredTasks;
                int optionalTasks;

                // Retrieve the tasks registered for this result type
                ResultFunctionList resultFunctionList;
                if (functionsPerResultType.TryGetValue(gameResultType, out resultFunctionList))
                {
                    // The counts of required and optional tasks are read out but not used. A type
                    // with no registered functions yields an empty list.
                    tasks = resultFunctionList.RetrieveTasks(gameResult, out requiredTasks, out optionalTasks);
                }
            }

            return tasks;
        }

        /// <summary>
        /// Overloads for instant and async handlers, each with an optional validator. Without one,
        /// the validator is stored as null, and removal must then also pass null.
        /// </summary>
        public void AddResultListener<T>(InstantResultHandler<T> resultHandler) where T : GameResult
        {
            this.AddResultListener(new InstantResultFunction<T>(resultHandler, null));
        }

        public void AddResultListener<T>(InstantResultHandler<T> resultHandler, ResultValidator<T> resultValidator) where T : GameResult
        {
            this.AddResultListener(new InstantResultFunction<T>(resultHandler, resultValidator));
        }

        public void AddResultListener<T>(AsyncResultHandler<T> resultHandler) where T : GameResult
        {
            this.AddResultListener(new AsyncResultFunction<T>(resultHandler, null));
        }

        public void AddResultListener<T>(AsyncResultHandler<T> resultHandler, ResultValidator<T> resultValidator) where T : GameResult
        {
            this.AddResultListener(new AsyncResultFunction<T>(resultHandler, resultValidator));
        }

        private void AddResultListener<T>(ResultFunction<T> resultFunction) where T : GameResult
        {
            Type gameResultType = typeof(T);

            ResultFunctionList functionList;
            if (!this.functionsPerResultType.TryGetValue(gameResultType, out functionList))
            {
                // The typed function list for T is created on the first registration for that
                // type.
                this.functionsPerResultType[gameResultType] = functionList = new ResultFunctionList<T>();
            }
            functionList.Add(resultFunction);
            // Registering the same handler twice adds two entries. Each removal call takes out
            // only the first one it matches.
            this.resultListenerList.Add(new ResultListener(gameResultType, resultFunction.ResultHandler, resultFunction.ResultValidator, resultFunction));
        }

        public void RemoveResultListener<T>(AsyncResultHandler<T> resultHandler, ResultValidator<T> resultValidator = null) where T : GameResult
        {
            ResultListener resultListener = null;
            // A listener matches only if both the handler delegate and the validator are equal to
            // the ones registered. The cast also limits the match to async handlers for this T.
            resultListener = this.resultListenerList.Find((ResultListener l) => ((l.ResultHandler as AsyncResultHandler<T>) == resultHandler) &&
                                                     ((l.ResultValidator as ResultValidator<T>) == resultValidator));
            if (resultListener == null)
            {
                // The handler's target is used as the log context when it is a GameObject.
                Debug.LogErrorFormat(resultHandler.Target as GameObject, "Can't find listener! Type: {0}  Target: {1}", resultHandler, resultHandler.Target);
                return;
            }
            this.resultListenerList.Remove(resultListener);
            this.RemoveResultListener(resultListener.ResultFunction as ResultFunction<T>);
        }

        public void RemoveResultListener<T>(InstantResultHandler<T> resultHandler, ResultValidator<T> resultValidator = null) where T : GameResult
        {
            ResultListener resultListener = null;
            resultListener = this.resultListenerList.Find((ResultListener l) => ((l.ResultHandler as InstantResultHandler<T>) == resultHandler) &&
                                                     ((l.ResultValidator as ResultValidator<T>) == resultValidator));
            if (resultListener == null)
            {
                Debug.LogError("Can't find listener!");
                return;
            }
            this.resultListenerList.Remove(resultListener);
            this.RemoveResultListener(resultListener.ResultFunction as ResultFunction<T>);
        }

        private void RemoveResultListener<T>(ResultFunction<T> resultFunction) where T : GameResult
        {
            Type gameResultType = typeof(T);
            ResultFunctionList functionList;
            if (!this.functionsPerResultType.TryGetValue(gameResultType, out functionList))
            {
                return;
            }
            // Nothing happens if no functions were ever registered for T, or if they were cleared
            // by Terminate.
            functionList.Remove(resultFunction);
        }

        /// <summary>
        /// Drops all listeners and pending results. A task already running no longer calls back
        /// into the queue.
        /// </summary>
        public void Clear()
        {
            if (this.currentResultTask != null)
            {
                this.currentResultTask.OnResultTaskFinised -= this.OnCurrentResultTaskFinished;
                this.currentResultTask = null;
            }
            if (this.resultTimeoutRoutine != null)
            {
                this.resultTimeoutRoutine.Stop();
                this.resultTimeoutRoutine = null;
            }
            this.resultListenerList.Clear();
            this.gameResults.Clear();
            // With the function lists gone, results played later produce no tasks until listeners
            // are added again.
            this.functionsPerResultType.Clear();
            // Clearing the flag makes the next Play start a fresh run with ResultQueueStarted.
            this.playing = false;
        }

        internal void Terminate()
        {
            // Only the per-type functions are cleared. The flat listener list and any queued
            // results stay, so a later removal finds its listener record and then returns quietly.
            this.functionsPerResultType.Clear();
        }
    }

    /// <summary>
    /// Keeps the delegates a listener was registered with, typed as MulticastDelegate so that one
    /// list can hold handlers of every kind and result type, and links them back to the
    /// ResultFunction they created.
    /// </summary>
    public class ResultListener
    {
        private Type gameResultType;
        private MulticastDelegate resultHandler;
        private MulticastDelegate resultValidator;
        private ResultFunction resultFunction;

        public ResultListener(Type gameResultType, MulticastDelegate resultHandler, MulticastDelegate resultValidator, ResultFunction resultFunction)
        {
            this.gameResultType = gameResultType;
            this.resultHandler = resultHandler;
            this.resultValidator = resultValidator;
            this.resultFunction = resultFunction;
        }

        public Type GameResultType
        {
            get { return gameResultType; }
        }

        public MulticastDelegate ResultHandler
        {
            get { return resultHandler; }
        }

        public MulticastDelegate ResultValidator
        {
            get { return resultValidator; }
        }

        public ResultFunction ResultFunction
        {
            get { return resultFunction; }
        }
    }
}

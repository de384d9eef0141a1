/*
 * Adapts a handler that takes only the result. It calls the finish callback as soon as the handler
 * returns, so a task using it completes synchronously within Start.
 */
using System;

namespace Pelsara.Mirage.Client.Results
{
    /// <summary>
    /// Handles results that handles the result immediately without waiting for a finished callback.
    /// </summary>
    public class InstantResultFunction<TResult> : ResultFunction<TResult> where TResult : GameResult
    {
        private InstantResultHandler<TResult>   resultHandler;

        public InstantResultFunction(InstantResultHandler<TResult> resultHandler, ResultValidator<TResult> resultValidator)
                : base(resultValidator)
        {
            this.resultHandler  = resultHandler;
        }

        public override MulticastDelegate ResultHandler { get { return resultHandler;    } }


        public override void Invoke(TResult gameResult, Action finishTask)
        {
            resultHandler.Invoke(gameResult);
            // If the handler throws, this line is never reached and the task is not finished.
            finishTask.Invoke();
        }
    }
}

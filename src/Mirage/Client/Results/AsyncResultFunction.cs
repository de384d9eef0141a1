using System;

namespace Pelsara.Mirage.Client.Results
{
    /// <summary>
    /// Handles results that requires a finish callback after completion.
    /// If the callback is never called then the game will call it after a set time (if the game is setup to do so).
    /// </summary>
    public class AsyncResultFunction<TResult> : ResultFunction<TResult> where TResult : GameResult
    {
        private AsyncResultHandler<TResult>   resultHandler;

        public AsyncResultFunction(AsyncResultHandler<TResult> resultHandler, ResultValidator<TResult> resultValidator)
                : base(resultValidator)
        {
            this.resultHandler  = resultHandler;
        }

        public override MulticastDelegate ResultHandler { get { return resultHandler;    } }

        public override void Invoke(TResult gameResult, Action finishTask)
        {
            // The finish callback is passed on untouched, so calling it is up to the handler.
            resultHandler.Invoke(gameResult, finishTask);
        }
    }
}

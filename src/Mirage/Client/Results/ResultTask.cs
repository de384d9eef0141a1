namespace Pelsara.Mirage.Client.Results
{
    /*
     * NOTE:
     * To make it easier to debug tasks and results, we pass the instance of the result and a finish function.
     * This way you can setup breakpoints at the function with the result instance specified, as well as the finsiher.
     */

    /// <summary>
    /// Used to notify the game when the task has finished.
    /// </summary>
    public delegate void ResultFinished(ResultTask resultTask);

    /// <summary>
    /// A task for doing results, this class is used for debugging the task flow.
    /// </summary>
    public abstract class ResultTask
    {
        /// <summary>
        /// Subscribers are told once Finish runs; they must be attached before Start if the
        /// function can finish on the spot.
        /// </summary>
        public event ResultFinished OnResultTaskFinised    = null;

        private bool finished   = false;

        public abstract void Start();

        public bool IsFinished { get { return finished;    } }

        protected virtual void Finish()
        {
            // Set before notifying, so listeners already see IsFinished as true.
            finished    = true;

            if (OnResultTaskFinised != null)
            {
                OnResultTaskFinised.Invoke(this);
            }
        }
    }

    public sealed class ResultTask<TResult> : ResultTask where TResult : GameResult
    {
        private TResult gameResult;
        private ResultFunction<TResult> resultTaskFunction;

        public ResultTask(TResult gameResult, ResultFunction<TResult> resultTaskFunction)
        {
            this.gameResult             = gameResult;
            this.resultTaskFunction     = resultTaskFunction;
        }

        public override void Start()
        {
            // The finish lambda is the only route to completion; a handler that never calls it
            // leaves the task open.
            resultTaskFunction.Invoke(gameResult, () => Finish());
        }

		public override string ToString()
		{
			return string.Format("[{0}]", typeof(TResult).Name);
		}
	}
}

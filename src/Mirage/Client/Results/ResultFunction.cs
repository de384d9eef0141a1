using System;

namespace Pelsara.Mirage.Client.Results
{
	/// <summary>
	/// The non-generic base of all result functions.
	/// </summary>
	public abstract class ResultFunction
    {
        /// <summary>
        /// The non-generic base lets lists store functions for different result types together.
        /// </summary>
        protected ResultFunction()
        {
        }
	}

    /// <summary>
	/// The result function is used to validate and invoke the associative handler.
	/// </summary>
	public abstract class ResultFunction<TResult> : ResultFunction where TResult : GameResult
    {
        private ResultValidator<TResult> resultValidator; 

        public abstract MulticastDelegate ResultHandler { get; }

        public abstract void Invoke(TResult gameResult, Action finishTask);
		
		public ResultFunction(ResultValidator<TResult> resultValidator)
		{
            this.resultValidator    = resultValidator;
		}

        /// <summary>
		/// The handler used as a result validator before running the result handler.
		/// </summary>
		public MulticastDelegate ResultValidator { get { return resultValidator; } }

        /// <summary>
        /// Validates that this result can run.
        /// </summary>
        /// <returns><c>true</c>, if result is valid, <c>false</c> otherwise.</returns>
        /// <param name="gameResult">Game result.</param>
        public bool Validate(TResult gameResult)
        {
            // A missing validator accepts every result.
            return (resultValidator == null) || resultValidator.Invoke(gameResult);
        }
    }
}

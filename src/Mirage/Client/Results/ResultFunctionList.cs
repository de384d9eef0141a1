/*
 * Keeps the handlers for one result type and turns each incoming result into tasks. One task is
 * made per handler whose validator accepts the result. The non-generic base lets lists for
 * different result types be stored together and called with a plain GameResult, and the generic
 * class casts to T.
 */
using System.Collections.Generic;

namespace Pelsara.Mirage.Client.Results
{
    /// <summary>
    /// Used to generate tasks from the associative 'GameResult' instance.
    /// </summary>
    public abstract class ResultFunctionList
    {
        public abstract void        Add(ResultFunction      function);
        public abstract void        Remove(ResultFunction   function);

        public abstract int         Count { get; }
                                        
		public abstract List<ResultTask>    RetrieveTasks(GameResult gameResult, out int amountValidated, out int amountIgnored);
    }

    /// <summary>
    /// Used to generate tasks from the associative 'GameResult' instance.
    /// </summary>
    public class ResultFunctionList<T> : ResultFunctionList where T : GameResult
    {
        private List<ResultFunction<T>> functions   = new List<ResultFunction<T>>();

        public ResultFunctionList()
        {
        }

        public override int Count { get { return functions.Count; } }

		public override void    Add(ResultFunction function)
        {
			// Throws InvalidCastException if the function isn't a ResultFunction<T>.
			functions.Add((ResultFunction<T>)function);
        }
                    
		public override void    Remove(ResultFunction function)
        {
            functions.Remove((ResultFunction<T>)function);
        }

		public override List<ResultTask>     RetrieveTasks(GameResult gameResult, out int amountValidated, out int amountIgnored)
        {
            // The cast likewise requires the result to be a T.
            return RetrieveTasks((T)gameResult, out amountValidated, out amountIgnored);
        }

        private List<ResultTask>     RetrieveTasks(T gameResult, out int amountValidated, out int amountIgnored)
        {
            List<ResultTask> outTasks = new List<ResultTask>();

            // Starts from the full count and moves one from validated to ignored per rejection.
            // With 4 functions and 1 rejection, the counts are 3 validated and 1 ignored, and 3
            // tasks are returned.
            amountValidated = functions.Count;
            amountIgnored   = 0;

            for (int i = 0; i < functions.Count; ++i)
            {
                if (!functions[i].Validate(gameResult))
                {
                    amountValidated--;
                    amountIgnored++;
                    
                    continue;
                }

                // Tasks are only created here, and the caller starts them.
                ResultTask<T> task  = new ResultTask<T>(gameResult, functions[i]);
                outTasks.Add(task);
            }

            return outTasks;
        }
    }
}

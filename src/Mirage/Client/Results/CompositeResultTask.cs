/*
 * Groups several result tasks and starts them all at once. It finishes once as many finish
 * notifications have arrived as it holds sub-tasks. Sub-tasks must be added before Start, because
 * Start subscribes to and starts only the tasks present at that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelsara.Mirage.Client.Results
{
    public sealed class CompositeResultTask : ResultTask
    {
        private int completedTasks                      = 0;
        private List<ResultTask> resultTasks            = new List<ResultTask>();

        public CompositeResultTask()
        {
        }

        public void AddResultTasks(List<ResultTask> newResultTasks)
        {
            resultTasks.AddRange(newResultTasks);
        }

        private void OnSubResultTaskFinised(ResultTask finishedTask)
        {
            // Unsubscribing here means each subscription is counted at most once.
            finishedTask.OnResultTaskFinised -= OnSubResultTaskFinised;

            completedTasks++;

	        // With three sub-tasks, the composite finishes on the third notification.
	        if (completedTasks >= resultTasks.Count)    
            {
                Finish();
	        }
        }

        public override void Start() 
        {
            // With no sub-tasks, no notification would ever arrive, so the task finishes at once.
            if (resultTasks.IsEmpty()) {
                Finish();
                return;
            }

            completedTasks = 0;

            for (int resultTaskIndex = 0; resultTaskIndex < resultTasks.Count; ++resultTaskIndex) 
            {
                // Subscribes before starting, because a sub-task can finish inside Start itself,
                // as instant functions do.
                resultTasks[resultTaskIndex].OnResultTaskFinised += OnSubResultTaskFinised;
                resultTasks[resultTaskIndex].Start();
            }
        }
    }
}

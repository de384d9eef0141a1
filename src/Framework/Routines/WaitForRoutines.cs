using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pelsara.Framework.Routines
{
    /// <summary>
    /// Yield instruction that waits until every routine given has ended.
    /// </summary>
    public class WaitForRoutines : CustomYieldInstruction
    {
        private readonly IEnumerable<Routine> routines;

        public WaitForRoutines(IEnumerable<Routine> routines)
        {
            this.routines = routines;
        }

        public override bool keepWaiting
        {
            get { return routines.Any(routine => routine != null && !routine.Ended); }
        }
    }
}

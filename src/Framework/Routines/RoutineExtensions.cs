using Pelsara.Framework;
using Pelsara.Framework.Routines;

namespace Pelsara.Framework.Routines
{
    /// <summary>
    /// Routine Extensins.
    /// </summary>
    public static class RoutineExtensions
    {
        /// <summary>
        /// Safely Kill the routine.
        /// </summary>
        /// <param name="routine">The routine to stop.</param>
        public static void Kill(this Routine routine)
        {
            // Tolerates null and routines that have already ended, so the method can be called
            // repeatedly.
            if(routine != null && !routine.Ended)
            {
                routine.Stop();
            }
        }
    }
}

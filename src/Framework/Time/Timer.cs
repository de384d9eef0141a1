using System;
using Pelsara.Framework.Routines;

namespace Pelsara.Framework.Time
{
    /// <summary>
    /// A span of scaled game time that starts when made; it can call back when it runs out.
    /// </summary>
    public class Timer
    {
        private readonly float startTime;
        private readonly float duration;

        private Timer(float duration)
        {
            startTime = UnityEngine.Time.time;
            this.duration = duration;
        }

        /// <summary>
        /// Seconds since the timer started.
        /// </summary>
        public float CurrentTime
        {
            get { return UnityEngine.Time.time - startTime; }
        }

        public bool IsFinished
        {
            get { return CurrentTime >= duration; }
        }

        /// <summary>
        /// How far the timer has run, from 0 to 1.
        /// </summary>
        public float NormalizedTime
        {
            get { return duration <= 0f ? 1f : Math.Min(1f, CurrentTime / duration); }
        }

        public static Timer StartTimer(float duration, Action onFinished = null)
        {
            if (onFinished != null)
            {
                Routine.WaitForSeconds(duration, onFinished);
            }
            return new Timer(duration);
        }
    }
}

using System;
using System.Collections;
using Pelsara.Framework.Time;
using UnityEngine;

namespace Pelsara.Framework.Routines
{
    /// <summary>
    /// A coroutine that needs no MonoBehaviour of the caller's: it runs on a hidden runner object
    /// kept across scene loads, or on the owner given. It can be stopped, tells when it finished
    /// (ran to its end) or ended (finished or stopped), and can itself be yielded on.
    /// </summary>
    public class Routine : IEnumerator
    {
        private static MonoBehaviour runner;

        private readonly MonoBehaviour owner;
        private readonly IEnumerator body;
        private Coroutine coroutine;
        private bool started;
        private bool finished;
        private bool ended;
        private Action finishedEvent;
        private Action endedEvent;

        private Routine(MonoBehaviour owner, IEnumerator body)
        {
            this.owner = owner;
            this.body = body;
        }

        public bool Running
        {
            get { return started && !ended; }
        }

        public bool Ended
        {
            get { return ended; }
        }

        /// <summary>
        /// Raised when the routine runs to its end; a handler added after that runs at once.
        /// </summary>
        public event Action OnFinishedEvent
        {
            add { if (finished) value(); else finishedEvent += value; }
            remove { finishedEvent -= value; }
        }

        /// <summary>
        /// Raised when the routine finishes or is stopped; a handler added after that runs at once.
        /// </summary>
        public event Action OnEndedEvent
        {
            add { if (ended) value(); else endedEvent += value; }
            remove { endedEvent -= value; }
        }

        /// <summary>
        /// Starts the coroutine on the owner given (stopping with it), else on the hidden runner.
        /// </summary>
        public static Routine Start(IEnumerator routine, MonoBehaviour owner = null)
        {
            Routine started = new Routine(owner, routine);
            started.Start();
            return started;
        }

        /// <summary>
        /// Starts the routine if it has not started yet.
        /// </summary>
        public void Start()
        {
            if (started)
            {
                return;
            }
            started = true;
            MonoBehaviour host = owner != null ? owner : Runner;
            coroutine = host.StartCoroutine(Run());
        }

        public void Stop()
        {
            if (ended)
            {
                return;
            }
            MonoBehaviour host = owner != null ? owner : runner;
            if (coroutine != null && host != null)
            {
                host.StopCoroutine(coroutine);
            }
            End(false);
        }

        public static Routine WaitForSeconds(float seconds, Action onFinished = null)
        {
            return WaitForSeconds(null, seconds, false, onFinished);
        }

        /// <summary>
        /// Waits in real time, not scaled game time, when realtime is set.
        /// </summary>
        public static Routine WaitForSeconds(float seconds, bool realtime, Action onFinished = null)
        {
            return WaitForSeconds(null, seconds, realtime, onFinished);
        }

        public static Routine WaitForSeconds(MonoBehaviour owner, float seconds, Action onFinished = null)
        {
            return WaitForSeconds(owner, seconds, false, onFinished);
        }

        private static Routine WaitForSeconds(MonoBehaviour owner, float seconds, bool realtime, Action onFinished)
        {
            return Then(Start(Wait(seconds, realtime), owner), onFinished);
        }

        public static Routine WaitForNumberOfFrames(int frames, Action onFinished = null)
        {
            return Then(Start(Frames(frames)), onFinished);
        }

        /// <summary>
        /// Calls the action every frame until the routine is stopped.
        /// </summary>
        public static Routine Update(Action update)
        {
            return Update(null, update);
        }

        public static Routine Update(MonoBehaviour owner, Action update)
        {
            return Start(Every(update), owner);
        }

        /// <summary>
        /// Calls the action every frame for the given seconds with a timer of that span, the last
        /// call at its end.
        /// </summary>
        public static Routine UpdateSeconds(float seconds, Action<Timer> update)
        {
            return Start(During(Timer.StartTimer(seconds), update));
        }

        private static Routine Then(Routine routine, Action onFinished)
        {
            if (onFinished != null)
            {
                routine.OnFinishedEvent += onFinished;
            }
            return routine;
        }

        private static IEnumerator Wait(float seconds, bool realtime)
        {
            if (realtime)
            {
                yield return new WaitForSecondsRealtime(seconds);
            }
            else
            {
                yield return new WaitForSeconds(seconds);
            }
        }

        private static IEnumerator Frames(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                yield return null;
            }
        }

        private static IEnumerator Every(Action update)
        {
            // The first call is on the next frame, so the action may stop the routine Update returned.
            while (true)
            {
                yield return null;
                update();
            }
        }

        private static IEnumerator During(Timer timer, Action<Timer> update)
        {
            while (!timer.IsFinished)
            {
                update(timer);
                yield return null;
            }
            update(timer);
        }

        private IEnumerator Run()
        {
            while (!ended && body.MoveNext())
            {
                yield return body.Current;
            }
            if (!ended)
            {
                End(true);
            }
        }

        private void End(bool ranToEnd)
        {
            ended = true;
            finished = ranToEnd;
            Action onFinished = ranToEnd ? finishedEvent : null;
            Action onEnded = endedEvent;
            finishedEvent = null;
            endedEvent = null;
            onFinished?.Invoke();
            onEnded?.Invoke();
        }

        private static MonoBehaviour Runner
        {
            get
            {
                if (runner == null)
                {
                    GameObject host = new GameObject("Routines");
                    host.hideFlags = HideFlags.HideAndDontSave;
                    UnityEngine.Object.DontDestroyOnLoad(host);
                    runner = host.AddComponent<RoutineRunner>();
                }
                return runner;
            }
        }

        // Yielding a routine waits until it has ended.
        object IEnumerator.Current
        {
            get { return null; }
        }

        bool IEnumerator.MoveNext()
        {
            return !ended;
        }

        void IEnumerator.Reset()
        {
        }

        /// <summary>
        /// The hidden object that runs routines without an owner.
        /// </summary>
        private class RoutineRunner : MonoBehaviour
        {
        }
    }
}

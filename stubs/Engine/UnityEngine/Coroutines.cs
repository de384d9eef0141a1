// Stand-in for Unity's coroutines and yield instructions: Coroutine, WaitForSeconds, WaitUntil/While, WaitForEndOfFrame, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// No fixed-update pass runs in this stub, so a coroutine yielding this resumes in the next
    /// frame's coroutine pass, as after yield null, where Unity resumes it after the physics step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float until;
        /// <summary>
        /// The end is fixed at construction and waitTime is only stored, so changing it or reusing
        /// the instance does nothing; Unity starts the wait at the first check and resets it when
        /// it ends, so an instance can be yielded again.
        /// </summary>
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.realtimeSinceStartup + time; }
        public float waitTime { get; set; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    /// <summary>An engine operation that may finish later; the stand-ins' operations are finished when returned.</summary>
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> completedHandlers;
        private bool done;

        public AsyncOperation(bool isDone = true) { done = isDone; }
        public bool isDone => done;
        /// <summary>
        /// Only 0 or 1 here; Unity reports the fraction done in between.
        /// </summary>
        public virtual float progress => done ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed
        {
            add { if (done) value(this); else completedHandlers += value; }
            remove => completedHandlers -= value;
        }

        internal void Complete()
        {
            if (done) return;
            done = true;
            completedHandlers?.Invoke(this);
            completedHandlers = null;
        }
    }

    /// <summary>A running coroutine: steps its enumerator and waits on what it yields (null, seconds, end of frame, conditions, other coroutines).</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        private readonly IEnumerator routine;
        private object waitingOn;
        private List<Coroutine> waiters;
        private float resumeAt;
        private int resumeFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            string n = routine.GetType().Name;
            methodName = n.StartsWith("<") && n.Contains('>') ? n.Substring(1, n.IndexOf('>') - 1) : n;
        }

        internal bool Runs(IEnumerator r) => ReferenceEquals(routine, r);

        /// <summary>Ends the coroutine; when it ran to its end, the coroutines that yielded it resume at once.</summary>
        internal void Stop(bool finished = false)
        {
            if (done) return;
            done = true;
            owner.coroutines.Remove(this);
            if (!finished || waiters == null) return;
            foreach (Coroutine w in waiters)
                if (!w.done && w.waitingOn == this) w.Step();
        }

        /// <summary>Runs the coroutine up to its next wait.</summary>
        internal void Step()
        {
            while (!done)
            {
                bool more;
                try { more = owner && routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (!more || done) { Stop(finished: owner); return; }
                object y = routine.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    var child = new Coroutine(owner, nested);
                    owner.coroutines.Add(child);
                    child.Step();
                    y = child;
                }
                waitingOn = y;
                resumeFrame = Time.frameCount + 1;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                if (y is Coroutine pending && !pending.done) (pending.waiters ??= new List<Coroutine>()).Add(this);
                if ((y is Coroutine c && c.done) || (y is CustomYieldInstruction ci && !KeepWaiting(ci))) continue;
                return;
            }
        }

        private bool KeepWaiting(CustomYieldInstruction ci)
        {
            try { return ci.keepWaiting; }
            catch (Exception e) { Debug.LogException(e); Stop(); return true; }
        }

        /// <summary>Whether what the coroutine waits on is over, in the main coroutine pass or the end-of-frame pass.</summary>
        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            if (waitingOn is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (waitingOn)
            {
                case Coroutine c: return c.done;
                case CustomYieldInstruction ci: return !KeepWaiting(ci);
                case WaitForSeconds _: return Time.time >= resumeAt && Time.frameCount >= resumeFrame;
                case AsyncOperation op: return op.isDone && Time.frameCount >= resumeFrame;
                default: return Time.frameCount >= resumeFrame;
            }
        }
    }
}

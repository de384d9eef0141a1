// Stand-in for DOTween (DG.Tweening): tweens and sequences advanced on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash
    }

    /// <summary>The DOTween entry points and the list of running tweens, advanced by a hidden runner object.</summary>
    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();
        static GameObject runner;

        public static Sequence Sequence() => Track(new Sequence());

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Track(new TweenerCore<float>(null, () => getter(), v => setter(v), endValue, duration, Mathf.LerpUnclamped));

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => Track(new TweenerCore<int>(null, () => getter(), v => setter(v), endValue, duration, (a, b, t) => (int)MathF.Round(a + (b - a) * t)));

        /// <summary>A virtual tween: calls the setter with a value going from start to end.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            float value = startValue;
            return Track(new TweenerCore<float>(null, () => value, v => setter(value = v), endValue, duration, Mathf.LerpUnclamped));
        }

        /// <summary>Kills every tween at once, without callbacks.</summary>
        public static void Clear(bool destroy = false)
        {
            // The destroy argument is ignored in this stub; in DOTween, true also destroys its
            // engine object and resets its initialization and default settings.
            foreach (Tween t in active.ToArray())
            {
                t.Discard();
            }
            active.Clear();
        }

        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in active.ToArray())
            {
                if (t.target != null && Equals(t.target, target) && !t.killed)
                {
                    t.DoKill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static T Track<T>(T tween) where T : Tween
        {
            if (runner == null)
            {
                runner = new GameObject("[DOTween]");
                runner.hideFlags = HideFlags.HideAndDontSave;
                runner.AddComponent<DOTweenRunner>();
                Object.DontDestroyOnLoad(runner);
            }
            active.Add(tween);
            return tween;
        }

        internal static void Untrack(Tween tween) => active.Remove(tween);

        /// <summary>Advances every running tween by one frame; a tween whose target is destroyed or whose setter fails stops.</summary>
        internal static void Step()
        {
            foreach (Tween t in active.ToArray())
            {
                if (t.target is Object o && o == null)
                {
                    t.Discard();
                    continue;
                }
                try
                {
                    t.Advance(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween was killed after an error in its update: " + e.Message);
                    t.Discard();
                }
            }
        }
    }

    /// <summary>The hidden object whose Update drives the tweens.</summary>
    internal class DOTweenRunner : MonoBehaviour
    {
        private void Update() => DOTween.Step();
    }

    /// <summary>
    /// A tween or sequence: waits its delay, then goes through its loops of Span seconds, rendering the
    /// eased progress and firing its callbacks.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal Sequence parent;
        internal float delay, delayElapsed, position;
        internal int loops = 1;
        internal Ease ease;
        internal bool unscaled, autoKill = true, playing = true, started, complete, killed;
        internal TweenCallback onComplete, onUpdate;

        internal abstract float Span { get; }
        internal float FullDuration => loops < 0 ? float.PositiveInfinity : Span * loops;

        /// <summary>Captures the start values, once, before the first render.</summary>
        protected virtual void Startup() { }

        /// <summary>Renders the eased fraction of the current loop; `restarted` tells a loop or rewind went back.</summary>
        protected abstract void Apply(float eased, bool restarted);

        internal void Advance(float dt)
        {
            if (killed || !playing)
            {
                return;
            }
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay)
                {
                    return;
                }
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            GotoPosition(position + dt);
        }

        /// <summary>Moves to a position (without the delay), renders it and fires update and complete.</summary>
        internal void GotoPosition(float to)
        {
            if (killed)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            float full = FullDuration, span = Span;
            to = Math.Clamp(to, 0f, full);
            bool end = to >= full;
            int loop = span <= 0f ? 0 : end ? loops - 1 : (int)(to / span);
            bool restarted = to < position || loop != (span <= 0f ? 0 : (int)(position / span));
            position = to;
            float fraction = span <= 0f || end ? 1f : (to - loop * span) / span;
            Apply(EaseCurve.Evaluate(ease, fraction), restarted);
            onUpdate?.Invoke();
            if (!end)
            {
                complete = false;
            }
            else if (!complete)
            {
                complete = true;
                playing = false;
                onComplete?.Invoke();
                if (autoKill && parent == null)
                {
                    DoKill(false);
                }
            }
        }

        internal void DoKill(bool complete)
        {
            if (killed || parent != null)
            {
                return;
            }
            if (complete)
            {
                DoComplete();
            }
            Discard();
        }

        /// <summary>Stops the tween for good, without callbacks.</summary>
        internal virtual void Discard()
        {
            killed = true;
            playing = false;
            DOTween.Untrack(this);
        }

        internal void DoComplete()
        {
            if (!killed && parent == null && !float.IsInfinity(FullDuration))
            {
                delayElapsed = delay;
                GotoPosition(FullDuration);
            }
        }

        internal void DoRestart(bool includeDelay)
        {
            if (killed || parent != null)
            {
                return;
            }
            delayElapsed = includeDelay ? 0f : delay;
            if (started)
            {
                GotoPosition(0f);
            }
            complete = false;
            playing = true;
        }

        internal void DoGoto(float to, bool andPlay)
        {
            if (killed || parent != null)
            {
                return;
            }
            delayElapsed = delay;
            GotoPosition(to);
            playing = andPlay && !complete;
        }
    }

    /// <summary>A tween of one value, from what it is when the tween starts to an end value.</summary>
    public abstract class Tweener : Tween
    {
        protected Tweener() { ease = Ease.OutQuad; }

        /// <summary>Swaps the ends: the value jumps to the given end at once and tweens back to where it was.</summary>
        internal abstract void DoFrom();
    }

    internal sealed class TweenerCore<T> : Tweener
    {
        readonly Func<T> get;
        readonly Action<T> set;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T> endAtStartup;
        readonly float duration;
        T start, end;
        bool fromSet;

        /// <summary>`endAtStartup`, when given, computes the end value when the tween starts.</summary>
        internal TweenerCore(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp, Func<T> endAtStartup = null)
        {
            this.target = target;
            this.get = get;
            this.set = set;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
            this.endAtStartup = endAtStartup;
        }

        internal override float Span => duration;

        protected override void Startup()
        {
            if (!fromSet)
            {
                start = get();
                end = endAtStartup != null ? endAtStartup() : end;
            }
        }

        protected override void Apply(float eased, bool restarted) => set(lerp(start, end, eased));

        internal override void DoFrom()
        {
            start = end;
            end = get();
            fromSet = true;
            set(start);
        }
    }

    /// <summary>
    /// Tweens and callbacks placed on a timeline; nested tweens start when the timeline reaches them.
    /// </summary>
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float at, length;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        float lastAt, rendered = -1f;

        internal Sequence() { ease = Ease.Linear; }

        internal override float Span
        {
            get
            {
                float span = 0f;
                foreach (Item item in items)
                {
                    span = Math.Max(span, item.at + (item.tween != null ? item.tween.delay + item.tween.FullDuration : item.length));
                }
                return span;
            }
        }

        internal Sequence Add(float at, Tween tween, TweenCallback callback = null, float length = 0f)
        {
            if (tween != null)
            {
                DOTween.Untrack(tween);
                tween.parent = this;
            }
            items.Add(new Item { at = at, tween = tween, callback = callback, length = length });
            lastAt = at;
            return this;
        }

        internal float LastAt => lastAt;

        protected override void Apply(float eased, bool restarted)
        {
            float time = eased * Span;
            bool backward = time < rendered;
            if (restarted)
            {
                rendered = -1f;
            }
            // Going back, later tweens are rewound first so that the earliest one's start value stays.
            for (int i = 0; i < items.Count; i++)
            {
                Item item = items[backward ? items.Count - 1 - i : i];
                float local = time - item.at;
                if (item.callback != null)
                {
                    if (item.at <= time && item.at > rendered)
                    {
                        item.callback();
                    }
                    continue;
                }
                Tween t = item.tween;
                if (t == null || t.target is Object o && o == null || local < t.delay && !t.started || t.complete && local - t.delay >= t.FullDuration)
                {
                    continue;
                }
                t.GotoPosition(local - t.delay);
            }
            rendered = time;
        }

        internal override void Discard()
        {
            base.Discard();
            foreach (Item item in items)
            {
                if (item.tween != null)
                {
                    item.tween.killed = true;
                }
            }
        }
    }

    /// <summary>The easing curves: In forms, with Out and InOut derived from them.</summary>
    internal static class EaseCurve
    {
        public static float Evaluate(Ease ease, float t)
        {
            // Unset and the four Flash eases give the linear curve here; in DOTween the Flash
            // eases make the value flash back and forth.
            if (ease <= Ease.Linear || ease >= Ease.Flash)
            {
                return t;
            }
            int family = ((int)ease - 2) / 3, kind = ((int)ease - 2) % 3;
            switch (kind)
            {
                case 0: return In(family, t);
                case 1: return 1f - In(family, 1f - t);
                // InOut curves are the In curve mirrored onto each half, so InOutBack keeps the
                // 1.70158 overshoot here, smaller than DOTween's, which scales the overshoot by
                // 1.525 for that ease.
                default: return t < 0.5f ? In(family, 2f * t) / 2f : 1f - In(family, 2f - 2f * t) / 2f;
            }
        }

        static float In(int family, float t)
        {
            const float back = 1.70158f;
            switch (family)
            {
                case 0: return 1f - MathF.Cos(t * MathF.PI / 2f);
                case 1: case 2: case 3: case 4: return MathF.Pow(t, family + 1);
                case 5: return t <= 0f ? 0f : MathF.Pow(2f, 10f * t - 10f);
                case 6: return 1f - MathF.Sqrt(1f - t * t);
                case 7: return t <= 0f || t >= 1f ? t : -MathF.Pow(2f, 10f * t - 10f) * MathF.Sin((t * 10f - 10.75f) * (2f * MathF.PI / 3f));
                case 8: return (back + 1f) * t * t * t - back * t * t;
                default: return 1f - OutBounce(1f - t);
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) return n * (t -= 1.5f / d) * t + 0.75f;
            if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
            return n * (t -= 2.625f / d) * t + 0.984375f;
        }
    }
}

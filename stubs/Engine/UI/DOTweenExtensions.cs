// Stand-in for DOTween's extension methods (DG.Tweening): tween settings, controls and the DO shortcuts.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Chained settings of a tween; each is a no-op on a null tween.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null) t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { if (t != null) t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (t != null) t.unscaled = isIndependentUpdate; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKill = true) where T : Tween { if (t != null) t.autoKill = autoKill; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T From<T>(this T t) where T : Tweener { t?.DoFrom(); return t; }

        public static Sequence Append(this Sequence s, Tween t) => s.Add(s.Span, t);
        public static Sequence Join(this Sequence s, Tween t) => s.Add(s.LastAt, t);
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s.Add(atPosition, t);
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s.Add(s.Span, null, callback);
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) => s.Add(atPosition, null, callback);
        public static Sequence AppendInterval(this Sequence s, float interval) => s.Add(s.Span, null, null, interval);
    }

    /// <summary>Controls and queries of a tween; each is safe on a null tween.</summary>
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t?.DoKill(complete);
        public static void Complete(this Tween t) => t?.DoComplete();
        public static T Play<T>(this T t) where T : Tween { if (t != null && !t.killed && !t.complete) t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.playing = false; return t; }
        public static void Restart(this Tween t, bool includeDelay = true) => t?.DoRestart(includeDelay);
        public static void Goto(this Tween t, float to, bool andPlay = false) => t?.DoGoto(to, andPlay);
        public static bool IsActive(this Tween t) => t != null && !t.killed;
        public static bool IsPlaying(this Tween t) => t != null && !t.killed && t.playing;
        public static bool IsComplete(this Tween t) => t != null && t.complete;
        public static float Duration(this Tween t, bool includeLoops = true) => t == null ? 0f : includeLoops ? t.FullDuration : t.Span;
        public static float Elapsed(this Tween t, bool includeLoops = true) => t == null ? 0f : includeLoops || t.Span <= 0f ? t.position : t.position % t.Span;

        /// <summary>For coroutines: waits while the tween is alive and not complete.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitWhile(() => t.IsActive() && !t.complete);
    }

    /// <summary>The DO shortcuts that create tweens on engine objects; the object is the tween's target.</summary>
    public static class ShortcutExtensions
    {
        static readonly System.Random random = new System.Random();

        static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp, Func<T> endAtStartup = null)
            => DOTween.Track(new TweenerCore<T>(target, get, set, end, duration, lerp, endAtStartup));

        static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration) => Make(target, get, set, end, duration, Mathf.LerpUnclamped);
        static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) => Make(target, get, set, end, duration, Vector3.LerpUnclamped);
        static Tweener Vector(object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration) => Make(target, get, set, end, duration, Vector2.LerpUnclamped);
        static Tweener Rotation(Transform t, Func<Quaternion> get, Action<Quaternion> set, Quaternion end, float duration, Func<Quaternion> endAtStartup = null)
            => Make(t, get, set, end, duration, Quaternion.SlerpUnclamped, endAtStartup);
        static Vector3 With(Vector3 v, int axis, float value) { v[axis] = value; return v; }
        static Vector3 Shake(Vector3 strength, float t, bool fadeOut)
            => Vector3.Scale(strength, new Vector3((float)random.NextDouble() * 2f - 1f, (float)random.NextDouble() * 2f - 1f, (float)random.NextDouble() * 2f - 1f)) * (t >= 1f ? 0f : fadeOut ? 1f - t : 1f);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        /// <summary>
        /// The snapping argument here and in the other shortcuts that take it is ignored; in
        /// DOTween, true rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) => Vector(t, () => t.position, v => t.position = v, endValue, duration);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) => Float(t, () => t.position.x, v => t.position = With(t.position, 0, v), endValue, duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) => Float(t, () => t.position.y, v => t.position = With(t.position, 1, v), endValue, duration);
        public static Tweener DOMoveZ(this Transform t, float endValue, float duration, bool snapping = false) => Float(t, () => t.position.z, v => t.position = With(t.position, 2, v), endValue, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) => Vector(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) => Float(t, () => t.localPosition.x, v => t.localPosition = With(t.localPosition, 0, v), endValue, duration);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) => Float(t, () => t.localPosition.y, v => t.localPosition = With(t.localPosition, 1, v), endValue, duration);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => Vector(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) => Rotation(t, () => t.rotation, v => t.rotation = v, Quaternion.Euler(endValue), duration);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration) => Rotation(t, () => t.localRotation, v => t.localRotation = v, Quaternion.Euler(endValue), duration);

        /// <summary>Turns the forward axis towards a point, the direction being taken when the tween starts.</summary>
        public static Tweener DOLookAt(this Transform t, Vector3 towards, float duration)
            => Rotation(t, () => t.rotation, v => t.rotation = v, t.rotation, duration,
                () => towards - t.position == Vector3.zero ? t.rotation : Quaternion.LookRotation(towards - t.position));

        /// <summary>Moves by an offset, adding to whatever else moves the transform meanwhile.</summary>
        public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 byValue, float duration)
        {
            Vector3 applied = Vector3.zero;
            return Vector(t, () => applied, v => { t.localPosition += v - applied; applied = v; }, byValue, duration);
        }

        /// <summary>Scale swings around its start by the punch, dying out and ending where it began.</summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => Make(t, () => t.localScale, v => t.localScale = v, t.localScale, duration,
                (s, e, f) => s + punch * (MathF.Sin(f * vibrato * MathF.PI) * (1f - f)));

        /// <summary>
        /// vibrato, randomness and snapping are ignored: each update adds a fresh random offset
        /// within strength, scaled by 1 - progress when fadeOut is set and by 1 otherwise. DOTween
        /// instead uses vibrato for how much the shake vibrates and randomness for how far each
        /// shake's direction may vary.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
            => Make(t, () => t.localPosition, v => t.localPosition = v, Vector3.zero, duration, (s, e, f) => s + Shake(strength, f, fadeOut));

        /// <summary>
        /// vibrato and randomness are ignored here as well; each update applies a new random Euler
        /// offset, within strength degrees per axis, on top of the start rotation.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform t, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
            => Make(t, () => t.localRotation, v => t.localRotation = v, Quaternion.identity, duration, (s, e, f) => s * Quaternion.Euler(Shake(Vector3.one * strength, f, fadeOut)));

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) => Vector(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration);
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false) => Float(t, () => t.anchoredPosition.x, v => t.anchoredPosition = new Vector2(v, t.anchoredPosition.y), endValue, duration);
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false) => Float(t, () => t.anchoredPosition.y, v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v), endValue, duration);
        public static Tweener DOAnchorMin(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) => Vector(t, () => t.anchorMin, v => t.anchorMin = v, endValue, duration);
        public static Tweener DOAnchorMax(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) => Vector(t, () => t.anchorMax, v => t.anchorMax = v, endValue, duration);
        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) => Vector(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration);
        public static Tweener DOPivot(this RectTransform t, Vector2 endValue, float duration) => Vector(t, () => t.pivot, v => t.pivot = v, endValue, duration);

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) => Float(g, () => g.alpha, v => g.alpha = v, endValue, duration);
        public static Tweener DOFade(this Graphic g, float endValue, float duration) => Float(g, () => g.color.a, v => { Color c = g.color; c.a = v; g.color = c; }, endValue, duration);
        public static Tweener DOColor(this Graphic g, Color endValue, float duration) => Make(g, () => g.color, v => g.color = v, endValue, duration, Color.LerpUnclamped);
        public static Tweener DOFillAmount(this Image image, float endValue, float duration) => Float(image, () => image.fillAmount, v => image.fillAmount = v, endValue, duration);
        public static Tweener DOFloat(this Material m, float endValue, string property, float duration) => Float(m, () => m.GetFloat(property), v => m.SetFloat(property, v), endValue, duration);
    }
}

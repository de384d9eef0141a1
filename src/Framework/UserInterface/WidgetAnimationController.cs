/*
 * Coordinates child animated widgets and is itself an animated widget, so controllers can nest.
 * Show and Hide store one shared completion callback. They either run children in list order,
 * chaining through callbacks, or run a timed coroutine that starts each child at its delay and
 * reports completion once the total duration has passed. Awake sorts both lists by delay, which
 * the timed mode relies on. OnValidate clamps the durations and converts the plain widget arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pelsara.Framework.Attributes;

namespace Pelsara.Framework.UserInterface
{
    public class WidgetAnimationController : AnimatedWidget
    {
        [System.Serializable]
        private class WidgetAnimationData : IComparable<WidgetAnimationData>
        {
            [SerializeField] public AnimatedWidget widget;
            [SerializeField] public float delay;

            /// <summary>
            /// Array.Sort is not stable, so entries with equal delays may not keep their inspector
            /// order.
            /// </summary>
            public int CompareTo(WidgetAnimationData other)
            {
                return delay.CompareTo(other.delay);
            }
        }

        /// <summary>
        /// When true, children run one after another by completion, and the delays and total
        /// durations are not used.
        /// </summary>
        [SerializeField] private bool runSequentially;
        [SerializeField] private AnimatedWidget[] showChildElements;
        [SerializeField] private AnimatedWidget[] hideChildElements;
        [SerializeField] private WidgetAnimationData[] showAnimations;
        [SerializeField] private WidgetAnimationData[] hideAnimations;
        
        /// <summary>
        /// Minimum time from the start of a timed show until completion, counted from the start
        /// rather than from the last child.
        /// </summary>
        [SerializeField] private float totalShowDuration = 0.5f;
        [SerializeField] private float totalHideDuration = 0.5f;

        private Action onCompleteCallback;
        private bool inTransition;
        /// <summary>
        /// Keeps the last Hide's instant flag for the coroutine and the sequential chain, which
        /// read it later.
        /// </summary>
        private bool instant;

        public override void Show(Action onCompleteCallback)
        {
            this.onCompleteCallback = onCompleteCallback;
            if (!inTransition)
            {
                StartShowAnimation();
            }
            else
            {
                InvokeOnCompleteCallback();
            }
        }

        private void StartShowAnimation()
        {
            if (runSequentially)
                OpenWindowElement(0);
            else
                StartCoroutine(OpenAllElements());
        }

        protected virtual void Awake()
        {
            // Sort the arrays in order of delays
            Array.Sort(showAnimations);
            Array.Sort(hideAnimations);
        }

        /// <summary>
        /// Delays are offsets from the start, so the routine waits only the gap beyond the time
        /// already waited. Example: with delays 0, 0.2 and 0.5 and totalShowDuration 1, it shows
        /// the first child at once, waits 0.2, shows the second, waits 0.3, shows the third, then
        /// waits the remaining 0.5. Children's own completion is not awaited.
        /// </summary>
        private IEnumerator OpenAllElements()
        {
            float waited = 0.0f;
            for (int i = 0; i < showAnimations.Length; i++)
            {
                float delay = showAnimations[i].delay;
                if (delay > waited)
                {
                    yield return new WaitForSeconds(delay - waited);
                    waited = delay;
                }

                showAnimations[i].widget.Show();
            }

            if (totalShowDuration > waited)
            {
                yield return new WaitForSeconds(totalShowDuration - waited);
            }

            InvokeOnCompleteCallback();
        }

        /// <summary>
        /// A child that waits for completion continues the chain from its callback; other children
        /// are started and the next index follows at once in the same call. Past the end, the
        /// controller's callback runs, so an empty list completes immediately.
        /// </summary>
        private void OpenWindowElement(int index)
        {
            if (index < showAnimations.Length)
            {
                AnimatedWidget widget = showAnimations[index].widget;
                if (widget.WaitForCompletion)
                {
                    Action callback = () => OpenWindowElement(index + 1);
                    widget.Show(callback);
                }
                else
                {
                    widget.Show();
                    // Just start the next window element without waiting for this one to
                    // complete
                    OpenWindowElement(index + 1);
                }
            }
            else
            {
                InvokeOnCompleteCallback();
            }
        }

        public override void Hide(bool instant, Action onCompleteCallback)
        {
            this.onCompleteCallback = onCompleteCallback;
            if (!inTransition)
            {
                this.instant = instant;
                StartHideAnimation();
            }
            else
            {
                InvokeOnCompleteCallback();
            }
        }

        private void StartHideAnimation()
        {
            if (runSequentially)
                HideWindowElement(0);
            else
            {
                // Unity cannot start a coroutine on an inactive GameObject, so every hide child is
                // hidden instantly and completion is reported at once, whatever instant was.
                if (this.gameObject.activeInHierarchy)
                    StartCoroutine(HideAllElements());
                else
                {
                    for (int i = 0; i < hideAnimations.Length; i++)
                        hideAnimations[i].widget.Hide(true);
                    InvokeOnCompleteCallback();
                }
            }
        }

        /// <summary>
        /// With instant set, no wait is taken and each child gets Hide(true), so the whole routine
        /// finishes within the StartCoroutine call.
        /// </summary>
        private IEnumerator HideAllElements()
        {
            float waited = 0.0f;
            for (int i = 0; i < hideAnimations.Length; i++)
            {
                float delay = hideAnimations[i].delay;
                if (delay > waited && !instant)
                {
                    yield return new WaitForSeconds(delay - waited);
                    waited = delay;
                }

                hideAnimations[i].widget.Hide(instant);
            }

            if (totalHideDuration > waited && !instant)
            {
                yield return new WaitForSeconds(totalHideDuration - waited);
            }

            InvokeOnCompleteCallback();
        }

        private void HideWindowElement(int index)
        {
            if (index < hideAnimations.Length)
            {
                AnimatedWidget widget = hideAnimations[index].widget;
                if (widget.WaitForCompletion)
                {
                    Action callback = () => HideWindowElement(index + 1);
                    widget.Hide(instant, callback);
                }
                else
                {
                    widget.Hide(instant);
                    // Just start the next window element without waiting for this one to
                    // complete
                    HideWindowElement(index + 1);
                }
            }
            else
            {
                InvokeOnCompleteCallback();
            }
        }

        private void InvokeOnCompleteCallback()
        {
            if (onCompleteCallback != null)
                onCompleteCallback();
        }

        /// <summary>
        /// Runs in the editor when values change; negative durations become 0.
        /// </summary>
        protected virtual void OnValidate()
        {
            if (totalShowDuration < 0)
                totalShowDuration = 0;

            if (totalHideDuration < 0)
                totalHideDuration = 0;
            
            // Migrating the deprecated hide & show child elements arrays to the new ones
            if (showChildElements != null && showChildElements.Length > 0)
            {
                // Converted entries get delay 0 and sequential mode is forced, so they play in the
                // given order; clearing the plain array makes this conversion happen only once.
                showAnimations = new WidgetAnimationData[showChildElements.Length];
                for (int i = 0; i < showAnimations.Length; i++)
                    showAnimations[i] = new WidgetAnimationData() {widget = showChildElements[i]};

                runSequentially = true;
                showChildElements = null;
            }

            if (hideChildElements != null && hideChildElements.Length > 0)
            {
                hideAnimations = new WidgetAnimationData[hideChildElements.Length];
                for (int i = 0; i < hideAnimations.Length; i++)
                    hideAnimations[i] = new WidgetAnimationData() {widget = hideChildElements[i]};

                runSequentially = true;
                hideChildElements = null;
            }
        }
    }
}

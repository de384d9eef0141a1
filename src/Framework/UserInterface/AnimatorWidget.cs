/*
 * Drives an Animator through one bool parameter, true to show and false to hide. Completion is
 * reported once any animator layer's current state has the configured shown or hidden state name.
 * Each Show or Hide stops the previous polling routine and replaces the stored callback, so an
 * interrupted transition never reports completion. The state names are optional, and when one is
 * empty completion is reported without waiting.
 */
using System;
using System.Collections;
using Pelsara.Framework.Animations;
using UnityEngine;

namespace Pelsara.Framework.UserInterface
{
    [RequireComponent(typeof (Animator))]
    public class AnimatorWidget : AnimatedWidget
    {
        [AnimatorParameter(AnimatorControllerParameterType.Bool)]
        [SerializeField] private string isShownAnimatorParameter;

        [Header("Waiting for states (optional)"), SerializeField, AnimatorState] private string shownState;
        [SerializeField, AnimatorState] private string hiddenState;

        private Animator animator;
        private Coroutine routine;
        private Action onCompleteCallback;

        /// <summary>
        /// Show and Hide use the animator cached here, so they must run after Awake.
        /// </summary>
        protected virtual void Awake()
        {
            animator = GetComponent<Animator>();
        }

        public override void Hide(bool instant, Action onCompleteCallback)
        {
            if (routine != null)
                StopCoroutine(routine);

            this.onCompleteCallback = onCompleteCallback;

            if (!instant)
            {
                HideAnimated();
            }
            else
            {
                SetHiddenState();
            }
        }

        private void HideAnimated()
        {
            animator.SetBool(isShownAnimatorParameter, false);
            routine = StartCoroutine(WaitForStateRoutine(hiddenState));
        }

        /// <summary>
        /// An instant hide clears the animator parameter and reports completion without waiting.
        /// </summary>
        private void SetHiddenState()
        {
            animator.SetBool(isShownAnimatorParameter, false);
            InvokeOnCompleteCallback();
        }

        public override void Show(Action onCompleteCallback)
        {
            if (routine != null)
                StopCoroutine(routine);

            this.onCompleteCallback = onCompleteCallback;

            animator.SetBool(isShownAnimatorParameter, true);

            routine = StartCoroutine(WaitForStateRoutine(shownState));
        }

        /// <summary>
        /// Polls once per frame: each pass checks the current state of every layer and yields a
        /// frame only when no layer matches. With an empty name the loop is skipped. Because
        /// StartCoroutine runs the routine up to its first yield, the callback then fires inside
        /// the Show or Hide call itself, before routine is assigned.
        /// </summary>
        private IEnumerator WaitForStateRoutine(string stateName)
        {
            bool ready = false;
            if (!string.IsNullOrEmpty(stateName))
            {
                while (!ready)
                {
                    for (int i = 0; i < animator.layerCount; i++)
                    {
                        if (animator.GetCurrentAnimatorStateInfo(i).IsName(stateName))
                        {
                            // Found the exit state for the window
                            ready = true;
                        }
                    }

                    if (!ready)
                        yield return null;
                }
            }

            InvokeOnCompleteCallback();
        }

        private void InvokeOnCompleteCallback()
        {
            if (onCompleteCallback != null)
                onCompleteCallback();
        }
    }
}

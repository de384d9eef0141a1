using System;
using System.Collections;
using Pelsara.Framework.Routines;
using UnityEngine;

namespace Pelsara.Framework.Animations
{
    /// <summary>
    /// Waits on an Animator's states.
    /// </summary>
    public static class AnimatorExtensions
    {
        /// <summary>
        /// A routine that ends once the animator has left the state (or never entered it); a
        /// trigger set just before takes effect on the next frame, so the check starts then.
        /// </summary>
        public static Routine WaitForStateFinish(this Animator animator, string state, Action onFinished = null)
        {
            Routine routine = Routine.Start(WaitForState(animator, state));
            if (onFinished != null)
            {
                routine.OnFinishedEvent += onFinished;
            }
            return routine;
        }

        /// <summary>
        /// Calls back once the animator is active and enabled, so that parameters set in the
        /// callback take hold.
        /// </summary>
        public static void OnInitialisation(this Animator animator, Action onInitialised)
        {
            if (animator.isActiveAndEnabled)
            {
                onInitialised();
            }
            else
            {
                Routine.Start(new WaitUntil(() => animator == null || animator.isActiveAndEnabled)).OnFinishedEvent += () =>
                {
                    if (animator != null)
                    {
                        onInitialised();
                    }
                };
            }
        }

        private static IEnumerator WaitForState(Animator animator, string state)
        {
            yield return null;
            while (animator != null && animator.isActiveAndEnabled && animator.GetCurrentAnimatorStateInfo(0).IsName(state))
            {
                yield return null;
            }
        }
    }
}

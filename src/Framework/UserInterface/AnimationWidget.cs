/*
 * Plays one legacy Animation clip forward to show and backward to hide, and reports completion
 * when a timer of the clip's length runs out rather than by watching playback. Show and Hide share
 * the routine and callback fields, and each call stops the pending timer, so a superseded callback
 * is dropped without being invoked. An instant hide samples the clip's first frame and reports
 * completion at once.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Framework.UserInterface
{
    public class AnimationWidget : AnimatedWidget
    {
        [SerializeField] private new Animation animation;
        [SerializeField] private AnimationClip clip;

        private Coroutine routine;
        private Action onCompleteCallback;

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
            // The clip must be added to the Animation component, since its state is looked up by
            // name; speed -1 starting at state.length runs it back to frame 0 over that many
            // seconds.
            var state = animation[clip.name];
            state.speed = -1;
            state.time = state.length;

            animation.Play();

            routine = StartCoroutine(AnimationRoutine(state.length));
        }

        private void SetHiddenState()
        {
            var state = animation[clip.name];

            // Jumps to the start frame and completes immediately without playing.
            animation.Stop();
            // Enabling the state at full weight for a single Sample applies frame 0 to the object,
            // and disabling it afterwards leaves no state playing.
            state.time = 0;
            state.enabled = true;
            state.weight = 1;
            animation.Sample();
            state.enabled = false;

            InvokeOnCompleteCallback();
        }

        public override void Show(Action onCompleteCallback)
        {
            if (routine != null)
                StopCoroutine(routine);

            this.onCompleteCallback = onCompleteCallback;
            var state = animation[clip.name];
            state.speed = 1;
            state.time = 0;

            animation.Play();

            routine = StartCoroutine(AnimationRoutine(state.length));
        }

        private IEnumerator AnimationRoutine(float time)
        {
            yield return new WaitForSeconds(time);
            InvokeOnCompleteCallback();
        }

        private void InvokeOnCompleteCallback()
        {
            if (onCompleteCallback != null)
                onCompleteCallback();
        }
    }
}

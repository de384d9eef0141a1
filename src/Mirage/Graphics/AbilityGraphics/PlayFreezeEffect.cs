/*
 * Freeze effect driven by its callers. Start sets its trigger, plays audio and reports completion
 * when the animator state of the same name finishes. End sets its trigger and reports completion
 * after a fixed time.
 */
using System;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Routines;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
    public class PlayFreezeEffect : MonoBehaviour, IOnDespawn
    {
        [SerializeField]
        [AnimatorState]
        private string startTrigger;
        [SerializeField]
        private AudioContext onTriggerAudio;
        [SerializeField]
        [AnimatorState]
        private string endTrigger;
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private float timeBeforeEndFinish = .2f;

        public void TriggerStartEffect(Action onFinished)
        {
            animator.SetTrigger(startTrigger);
            // startTrigger is used as both the trigger and the state name, so the controller needs
            // both under that one name.
            animator.WaitForStateFinish(startTrigger, onFinished);
            onTriggerAudio.Play();
        }
        
        public void TriggerEndEffect(Action onFinished)
        {
            animator.SetTrigger(endTrigger);
            // onFinished runs after timeBeforeEndFinish seconds, whether or not the end animation
            // has played out.
            Routine theRoutine = Routine.WaitForSeconds(timeBeforeEndFinish);
            theRoutine.OnFinishedEvent += onFinished;
        }

        public void OnDespawn()
        {
            // Clears leftover triggers so a pooled instance does not replay them.
            animator.ResetTrigger(startTrigger);
            animator.ResetTrigger(endTrigger);
        }
    }
}

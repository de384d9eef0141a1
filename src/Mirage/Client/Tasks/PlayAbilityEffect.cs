/*
 * Pooled visual for a hero ability. TriggerStartEffectRoutine plays the start cues, waits, fires
 * the end trigger and then returns the object to SimplePool after a short wait. The start cues are
 * audio, an optional camera shake, an animator trigger and a particle burst, and each is skipped
 * when it is not configured. OnPool makes sure an Animator is present, and OnDespawn clears both
 * triggers so a reused instance starts clean.
 */
using System.Collections;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Camera;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    
    /// <summary>
    /// <para>Base class for effects that are triggered from hero abilities</para>
    /// </summary>
    public class PlayAbilityEffect : MonoBehaviour, IOnPool, IOnDespawn
    {
        private readonly ServiceReference<CameraEffects> cameraEffects = new ServiceReference<CameraEffects>();
        
        [SerializeField]
        [AnimatorParameter]
        private string startTrigger;
        [SerializeField]
        [AnimatorParameter]
        private string endTrigger;
        [SerializeField]
        protected ParticleSystem particle;
        [SerializeField]
        protected Animator animator;
        [SerializeField]
        private AudioContext onTriggerAudio;
        [SerializeField]
        private AudioGroup onTriggerAudioGroup;
        [SerializeField]
        private float shakeAmount;
        [SerializeField]
        private float shakeDuration;
        [SerializeField]
        private float waitForDespawnTime = .1f;
        
        [SerializeField]
        private bool shakeOnSpawn;

        /// <summary>
        /// With the default arguments and waitForDespawnTime 0.1, the start cues play at 0.3 s, the
        /// end trigger fires at 0.8 s and the despawn happens near 0.9 s. A delay of zero or less
        /// skips the first wait.
        /// </summary>
        public IEnumerator TriggerStartEffectRoutine(float delay = 0.3f, float duration = 0.5f)
        {
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);	
            }
            
            PlayStartTrigger();
            yield return new WaitForSeconds(duration);
            
            PlayEndTrigger();
            
            // Despawn runs on its own routine, so a caller yielding on this routine resumes right
            // after the end trigger and not after the despawn wait.
            Routine.Start(WaitForDespawn());
        }

        protected void PlayStartTrigger()
        {
            if(onTriggerAudio != null)
            {
                onTriggerAudio.Play();
            }
            
            if(onTriggerAudioGroup != null)
            {
                onTriggerAudioGroup.PlayRandom();
            }
            
            if (shakeOnSpawn)
            {
                StartShakeAnimationParameter();
            }
            
            if (animator != null)
            {
                animator.SetTrigger(startTrigger);
            }
            if (particle != null)
            {
                particle.Play();
            }
        }
        
        protected void PlayEndTrigger()
        {
            // An empty end trigger means the effect has no end animation, so the animator is left
            // alone.
            if (endTrigger == string.Empty)
            {
                return;
            }
            
            if (animator != null)
            {
                animator.SetTrigger(endTrigger);
            }
        }

        public void OnPool()
        {
            // Falls back to an Animator on the same object when none was assigned in the
            // inspector.
            if (animator == null)
            {
                animator = GetComponent<Animator>();
            }
        }

        public void OnDespawn()
        {
            if (animator == null)
            {
                return;
            }
            
            // Skips the resets while the animator is not initialized.
            if (!animator.isInitialized)
            {
                return;
            }
            
            // Clears pending triggers so a pooled instance does not replay a stale start or end
            // the next time it spawns.
            if (startTrigger != string.Empty)
            {
                animator.ResetTrigger(startTrigger);
            }
            
            if (endTrigger != string.Empty)
            {
                animator.ResetTrigger(endTrigger);
            }
        }
        
        protected IEnumerator WaitForDespawn()
        {
            yield return new WaitForSeconds(waitForDespawnTime);
            SimplePool.Despawn(gameObject);
        }
        
        public void StartShakeAnimationParameter()
        {
            // The shake strength is the same on all three axes: shakeAmount 0.5 gives (0.5, 0.5,
            // 0.5) for shakeDuration seconds.
            cameraEffects.Reference.Shake(shakeDuration, Vector3.one * shakeAmount, 15, 40f, false, true);
        }
    }
    
}

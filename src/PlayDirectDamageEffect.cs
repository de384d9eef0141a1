/*
 * One-shot damage effect. It plays particles, the Spawn trigger and audio, resolves its promise
 * after one second so callers can carry on, and despawns itself after three seconds.
 */
using Pelsara.Framework.Audio;
using Pelsara.Framework.Routines;
using Pelsara.Pooling;
using Promises;
using UnityEngine;

public class PlayDirectDamageEffect : MonoBehaviour, IOnDespawn
{
    [SerializeField]
    private ParticleSystem particle;
    [SerializeField]
    private Animator effectAnimator;
    [SerializeField]
    private AudioContext onTriggerAudio;
    
    private const string startTrigger = "Spawn";
    
    public IPromise TriggerStartEffect()
    {
        Promise promise = new Promise();

        particle.Play();
        effectAnimator.SetTrigger(startTrigger);
        onTriggerAudio.Play();

        Routine.WaitForSeconds(1f, () =>
        {
            promise.Resolve();
        });
        
        Routine.WaitForSeconds(3f, () =>
        {
            SimplePool.Despawn(gameObject);
        });

        return promise;
    }

    public void OnDespawn()
    {
        // Resets the rotation and the trigger so the next spawn starts at identity with no pending
        // animation.
        transform.rotation = Quaternion.identity;
        effectAnimator.ResetTrigger(startTrigger);
    }
}

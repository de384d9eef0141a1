/*
 * Runs a pooled status effect that follows a unit or hero on a board tile.
 * TriggerStartEffectRoutine subscribes to the target's position and death events and to the
 * game-ended result, waits the delay, then starts the effect. Position changes move the effect,
 * snapping while it is still at the origin and tweening otherwise. Death or game end stop the
 * particle and despawn after waitForDespawnTime. OnDespawn removes those subscriptions and resets
 * the animator triggers before the object is reused.
 */
using System.Collections;
using DG.Tweening;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Pooling;
using UnityEngine;

using Pelsara.Mirage.Camera;

public class PlayStatusEffect : MonoBehaviour, IOnPool, IOnDespawn
{
    private readonly ServiceReference<VisualsManager> visualsManager = new ServiceReference<VisualsManager>();
    private readonly ServiceReference<CameraEffects> cameraEffects = new ServiceReference<CameraEffects>();
    private readonly ServiceReference<Pelsara.Mirage.Client.IGameService> gameService = new ServiceReference<Pelsara.Mirage.Client.IGameService>();

    [SerializeField] [AnimatorParameter] private string startTrigger;
    [SerializeField] [AnimatorParameter] private string endTrigger;

    [SerializeField] protected ParticleSystem particle;
    [SerializeField] protected Animator animator;

    [SerializeField] private AudioContext onTriggerAudio;
    /// <summary>
    /// Seconds between EndEffect and returning the object to the pool, 0.1 unless set in the
    /// inspector.
    /// </summary>
    [SerializeField] private float waitForDespawnTime = 0.1f;

    [SerializeField] private float shakeAmount;
    [SerializeField] private float shakeDuration;
    /// <summary>
    /// When set, PlayStartTrigger also shakes the camera using shakeAmount and shakeDuration.
    /// </summary>
    [SerializeField] private bool shakeOnSpawn = false;

    private Tween currentTween;
    private UnitVisuals unitVisuals;
    private HeroVisuals heroVisuals;

    public IEnumerator TriggerStartEffectRoutine(Tile tile, float delay)
    {
        // A unit takes precedence, and the hero is used only when the tile has no unit. With
        // neither, the effect follows nothing but still ends on game end.
        if (tile.Unit != null)
        {
            unitVisuals = visualsManager.Reference.GetUnitVisuals(tile.Unit);
            unitVisuals.OnWorldPositionChanged += OnUnitPositionChanged;
            unitVisuals.OnDeath += EndEffect;
        }
        else if (tile.Hero != null)
        {
            heroVisuals = visualsManager.Reference.GetHeroVisuals(tile.Hero);
            heroVisuals.OnWorldPositionChanged += OnHeroPositionChanged;
            heroVisuals.OnDeath += EndEffect;
        }
        var resultQueue = gameService.Reference.GameResultQueue;
        // Subscribed before the delay, so a game that ends during the wait still ends the effect.
        resultQueue.AddResultListener<GameEnded>(OnGameEnded);
        // A zero or negative delay skips the wait and starts the effect at once.
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        PlayStartTrigger();
    }

    private void OnGameEnded(GameEnded gameresult)
    {
        EndEffect();
    }

    public void EndEffect()
    {
        if (particle)
        {
            particle.Stop();
        }
        // The particle stops at once, but the object stays for waitForDespawnTime before
        // despawning; with the default that is 0.1 s.
        Routine.Start(WaitForDespawn());
    }

    protected void PlayStartTrigger()
    {
        // Audio and the optional shake run even when there is no animator or particle.
        onTriggerAudio.Play();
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

    public void OnPool()
    {
        // Caches an Animator from the same object when none was assigned in the inspector.
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
    }

    public void OnDespawn()
    {
        // These unsubscribes mirror TriggerStartEffectRoutine, so a reused instance stops reacting
        // to its old target's moves and death.
        if (unitVisuals != null)
        {
            unitVisuals.OnWorldPositionChanged -= OnUnitPositionChanged;
            unitVisuals.OnDeath -= EndEffect;
        }
        if (heroVisuals != null)
        {
            heroVisuals.OnWorldPositionChanged -= OnHeroPositionChanged;
            heroVisuals.OnDeath -= EndEffect;
        }

        // Removes the game-ended listener added in TriggerStartEffectRoutine.
        var resultQueue = gameService.Reference.GameResultQueue;
        resultQueue.RemoveResultListener<GameEnded>(OnGameEnded);

        unitVisuals = null;
        heroVisuals = null;

        if (animator == null)
        {
            return;
        }        
        
        // Resetting both triggers stops a pending trigger from firing when the pooled object is
        // used again.
        animator.ResetTrigger(startTrigger);
        animator.ResetTrigger(endTrigger);
    }


    private void OnHeroPositionChanged(HeroVisuals visuals)
    {
        // The origin counts as not yet placed, so the first position jumps straight to the target
        // and later ones tween. An effect really sitting at the origin also snaps.
        if (transform.position == Vector3.zero)
        {
            transform.position = visuals.WorldPosition;
        }
        else
        {
            TweenPosition(visuals.WorldPosition);           
        }
    }

    private void OnUnitPositionChanged(UnitVisuals visuals)
    {
        if (transform.position == Vector3.zero)
        {
            transform.position = visuals.WorldPosition;
        }
        else
        {
            TweenPosition(visuals.WorldPosition);            
        }
    }

    private void TweenPosition(Vector3 toPosition)
    {
        // Killing the running tween keeps two tweens from moving the object at once. The new tween
        // starts from wherever the old one stopped.
        if (currentTween != null)
        {
            currentTween.Kill();
        }

        var startPosition = transform.position;

        // Lerps from the captured start to the target over 0.5 s with an in-out sine ease; for
        // example, fraction 0.5 places the effect midway.
        currentTween = DOTween.To((fraction) => 
        {
            gameObject.transform.position = Vector3.Lerp(startPosition, toPosition, fraction);
        }, 0.0f, 1.0f, 0.5f)
        .SetEase(Ease.InOutSine);
    }

    protected IEnumerator WaitForDespawn()
    {
        yield return new WaitForSeconds(waitForDespawnTime);
        SimplePool.Despawn(gameObject);
    }



    public void StartShakeAnimationParameter()
    {
        // Vector3.one * shakeAmount shakes equally on x, y and z for shakeDuration.
        cameraEffects.Reference.Shake(shakeDuration, Vector3.one * shakeAmount);
    }
}

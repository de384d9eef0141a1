/*
 * Drives a hero's on-screen figure by playing audio, pooled visual effects and animator triggers
 * for spawn, moving, attacking, abilities and death, and it hands back Routines that callers can
 * wait on. Moving and turning share the single movementTween slot, so starting a new move or look
 * kills one that is still playing. SetPlayer picks the material and forward facing, and
 * LookForward depends on it having run. KillPawn ends in Despawn, which resets the animator and
 * returns the object to SimplePool.
 */
using DG.Tweening;
using System.Collections;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Camera;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;
using Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.Graphics
{
    public class HeroPawn : MonoBehaviour
    {
        [SerializeField] private Renderer[] rendererList;
        [SerializeField] private Material localPlayerMaterial;
        [SerializeField] private Material remotePlayerMaterial;

        [SerializeField] private AudioGroup spawnAudio;
        [SerializeField] private AudioGroup moveAudio;
        [SerializeField] private AudioGroup attackAudio;
        [SerializeField] private AudioGroup deathAudio;

        private Animator animator;
        private ServiceReference<CameraEffects> cameraEffects;

        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string spawnAnimationTrigger = "Spawn";

        [SerializeField, AnimatorState]
        private string spawnWaitState = "Spawn";

        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string resetAnimationTrigger = "Reset";

        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string moveAnimationTrigger = "Move";

        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string idleAnimationTrigger = "Idle";

        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string abilityAnimationTrigger = "Ability";

        [SerializeField, AnimatorState]
        private string abilityWaitState = "Ability";

        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string abilityLoopStartAnimationTrigger = "AbilityLoopStart";

        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string abilityLoopEndAnimationTrigger = "AbilityLoopEnd";

        [SerializeField]
        private float rotateInSeconds = 0.1f;

        [SerializeField]
        private float moveSpeed = 0.6f;
        /// <summary>
        /// Move time is distance divided by this value, so it is in units per second. It must stay
        /// above zero for the tween duration to be finite.
        /// </summary>
        public float MoveSpeed { get { return moveSpeed; } set { moveSpeed = value; } }

        [Header("Attack")]
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string attackAnimationTrigger = "Attack";

        [SerializeField, AnimatorState]
        private string attackWaitState = "Attack";

        /// <summary>
        /// Seconds after the attack trigger at which the camera shake starts, roughly 0.37 by
        /// default.
        /// </summary>
        [SerializeField]
        private float impactTime = 0.366666f;
        public float ImpactTime { get { return impactTime; } }

        [SerializeField]
        private float shakeAmount = 0.4f;

        [SerializeField]
        private float shakeDuration = 0.8f;

        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string deathAnimationTrigger = "Death";

        [SerializeField]
        private float deathAnimationDuration = 1.0f;

        /// <summary>
        /// Holds the latest move or look tween so KillMovement can stop it before another one
        /// starts.
        /// </summary>
        private Tween movementTween;

        /// <summary>
        /// Set by SetPlayer to +z for Player and -z for any other type, and stays Vector3.zero
        /// until SetPlayer is called.
        /// </summary>
        private Vector3 forwardDirection;
        private AnimationTriggers animationTriggers;

        public void Awake()
        {
            animator = GetComponent<Animator>();
        }

        public Routine Spawn()
        {
            if (spawnAudio != null)
            {
                spawnAudio.PlayRandom();
            }
            SpawnEffect(VisualEffectsPoolDataItem.GenericHeroSpawn);

            animator.OnInitialisation(() =>
            {
                animator.SetTrigger(spawnAnimationTrigger);
            });

            return animator.WaitForStateFinish(spawnWaitState);
        }

        public void MovePawnInstant(Vector3 targetPosition)
        {
            transform.position = targetPosition;
        }

        public Routine MovePawn(Vector3 targetPosition, Ease ease = Ease.Linear)
        {
            return Routine.Start(MovePawnEnumerator(targetPosition, ease));
        }

        private IEnumerator MovePawnEnumerator(Vector3 targetPosition, Ease ease = Ease.Linear)
        {
            // Stops an earlier move or look so two tweens never drive the same transform at once.
            KillMovement();

            if (moveAudio != null)
            {
                moveAudio.PlayRandom();
            }

            // While layer 0 is in the ability state, the move trigger is skipped so walking does
            // not cut the ability animation short. The completion callback repeats the check
            // before setting idle.
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName(abilityWaitState))
            {
                animator.SetTrigger(moveAnimationTrigger);
            }

            // Taken from the start position, which the look step does not change because it only
            // rotates.
            var distance = Vector3.Distance(transform.position, targetPosition);

            var movementSequence = DOTween.Sequence();
            movementTween = movementSequence;
            // When the pawn already stands on the target there is no direction to face, so only
            // the zero-length move is appended.
            if (targetPosition != transform.position)
            {
                movementSequence.Append(transform.DOLookAt(targetPosition, rotateInSeconds));
            }

            // For example, 1.2 units at moveSpeed 0.6 takes 2 seconds, and this runs after the
            // rotateInSeconds turn.
            movementSequence.Append(transform.DOMove(targetPosition, distance / moveSpeed).SetEase(ease));

            movementSequence.OnComplete(() =>
            {
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName(abilityWaitState))
                {
                    animator.SetTrigger(idleAnimationTrigger);
                }
            });

            movementSequence.Play();

            // The routine stays here until the whole sequence completes, and only then is the move
            // sound stopped.
            yield return movementSequence.WaitForCompletion();

            if (moveAudio != null)
            {
                moveAudio.Stop();
            }
        }

        public void LookAt(Vector3 direction, float duration)
        {
            KillMovement();

            // The direction is relative, so adding the position turns it into a world point to
            // face. For example, from (2,0,0) with direction (0,0,1), the pawn faces (2,0,1).
            movementTween = transform.DOLookAt(transform.position + direction, duration);
        }

        public void LookAtTarget(Vector3 target, float duration)
        {
            KillMovement();

            movementTween = transform.DOLookAt(target, duration);
        }

        public void LookForward(float duration = 0.5f)
        {
            // Faces +z or -z depending on the side chosen in SetPlayer.
            LookAt(forwardDirection, duration);
        }

        void KillMovement()
        {
            // Only a tween that is still playing is killed, and a completed one is left alone.
            if (movementTween != null && movementTween.IsPlaying())
            {
                movementTween.Kill();
            }
        }

        public Routine Attack()
        {
            if (attackAudio != null)
            {
                attackAudio.PlayRandom();
            }

            SpawnEffect(VisualEffectsPoolDataItem.GenericHeroAttack);

            animator.SetTrigger(attackAnimationTrigger);

            // wait for attack impact
            Routine.WaitForSeconds(impactTime, () =>
            {
                // Shakes with equal strength, shakeAmount, on all three axes.
                cameraEffects.Reference.Shake(shakeDuration, Vector3.one * shakeAmount);
            });
            // The returned routine follows the attack state, and the shake timer runs on its own
            // without being waited on.
            return animator.WaitForStateFinish(attackWaitState);
        }

        public Routine KillPawn()
        {
            if (deathAudio != null)
            {
                deathAudio.PlayRandom();
            }

            // Stops any move or turn so the death animation plays where the pawn is.
            KillMovement();

            SpawnEffect(VisualEffectsPoolDataItem.GenericHeroDeath);

            animator.SetTrigger(deathAnimationTrigger);

            // The returned routine is this wait, so callers resume after Despawn has run.
            return Routine.WaitForSeconds(deathAnimationDuration, () =>
            {
                Despawn();
            });
        }

        public void Despawn()
        {
            KillMovement();

            animator.SetTrigger(resetAnimationTrigger);
            SimplePool.Despawn(gameObject);
        }

        public void SetPlayer(PlayerType playerType)
        {
            // Every switch branch overwrites this value.
            var mat = localPlayerMaterial;

            switch (playerType)
            {
                case PlayerType.RemotePlayer:
                    mat = remotePlayerMaterial;
                    break;
                // Any value other than RemotePlayer gets the local material, but forwardDirection
                // below is +z only for Player, so another type would get the local material while
                // facing -z.
                case PlayerType.Player:
                default:
                    mat = localPlayerMaterial;
                    break;
            }

            forwardDirection = new Vector3(0, 0, playerType == PlayerType.Player ? 1 : -1);

            // Assigning Renderer.material gives each renderer its own material instance rather
            // than changing the shared asset.
            for (var i = 0; i < rendererList.Length; i++)
            {
                rendererList[i].material = mat;
            }
        }

        public Routine TriggerAbilityAnimation()
        {
            animator.SetTrigger(abilityAnimationTrigger);

            return animator.WaitForStateFinish(abilityWaitState);
        }

        protected void SpawnEffect(VisualEffectsPoolDataItem effect)
        {
            // The effect is placed at the pawn's current position.
            var visualEffect = SimplePool.SpawnType<VisualEffectsPoolDataItem>(effect, transform.position);
            // The effect's start routine is started with argument 0 and is not waited on.
            Routine.Start(visualEffect.GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(0));
        }

        public void StartAbilityLoop(params int[] id)
        {
            animator.SetTrigger(abilityLoopStartAnimationTrigger);

            // AnimationTriggers is looked up only when ids are given and is cached for later
            // calls. With no ids, only the loop-start trigger is set.
            if (id.Length > 0 && animationTriggers == null)
            {
                animationTriggers = GetComponent<AnimationTriggers>();
            }
            for (int i = 0; i < id.Length; i++)
            {
                animationTriggers.PlayParticle(id[i]);
            }
        }

        public void EndAbilityLoop(params int[] id)
        {
            // Mirrors StartAbilityLoop, stopping the particles with the given ids after the
            // loop-end trigger.
            animator.SetTrigger(abilityLoopEndAnimationTrigger);

            if (id.Length > 0 && animationTriggers == null)
            {
                animationTriggers = GetComponent<AnimationTriggers>();
            }
            for (int i = 0; i < id.Length; i++)
            {
                animationTriggers.StopParticle(id[i]);
            }
        }
    }
}

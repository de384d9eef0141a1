/*
 * Drives a pooled unit's visuals: spawning, walking, attack lunges, death and player coloring.
 * OnPool caches the Animator, which every animation method needs, so it has to run before them.
 * MovePawn and MoveAttack share one DOTween sequence in movementSequence; each waits for a
 * sequence that is still playing before building its own. KillPawn plays the death effect and
 * returns the pawn to the pool on a timer, and OnDespawn clears the stored sequence so a reused
 * pawn starts fresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Configs.Players;

namespace Pelsara.Mirage.Graphics
{
    public class Pawn : MonoBehaviour, IOnPool, IOnDespawn
    {
        /// <summary>
        /// Without SerializeField this private field is not serialized by Unity, so the trigger
        /// name stays "Spawn".
        /// </summary>
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string spawnAnimationTrigger = "Spawn";
        [SerializeField, AnimatorState] private string spawnAnimationWaitState = "Spawn";
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)] private string moveAnimationTrigger = "Move";
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)] private string idleAnimationTrigger = "Idle";
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)] private string deathAnimationTrigger = "Death";
        [SerializeField]
        private float deathFinishTime = 0.5f;
        [SerializeField]
        private float deathAnimationDuration = 1f;
        
        [Header("Attack"), SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string chargeAnimationTrigger;
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string attackAnimationTrigger;
        [SerializeField]
        private float attackAnimationDuration = 0.3f;
        
        [SerializeField]
        private Pelsara.Framework.Audio.AudioGroup spawnAudio;
        [SerializeField]
        private Pelsara.Framework.Audio.AudioGroup deathAudio;
        
        /// <summary>
        /// Turning takes 0.05 s, and both speeds are in world units per second.
        /// </summary>
        private const float rotateInSeconds = 0.05f;
        public const float moveSpeed = 1.7f;
        const float attackMoveSpeed = 1.33f;

        private Animator animator;

        [SerializeField] private Renderer[] rendererList;
        [SerializeField] private Material localPlayerMaterial;
        [SerializeField] private Material remotePlayerMaterial;

        private Sequence movementSequence;

        public void OnPool()
        {
            // The Animator is looked up once, when the object enters the pool.
            animator = GetComponent<Animator>();
        }

        public void SetRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }

        public void SpawnPawn(Vector3 position, Action onFinished)
        {
            transform.position = position;
            SpawnEffect(VisualEffectsPoolDataItem.GenericPawnSpawn);
            animator.SetTrigger(spawnAnimationTrigger);
            // onFinished runs when the Animator finishes the spawn wait state, not after a fixed
            // time.
            animator.WaitForStateFinish(spawnAnimationWaitState, onFinished);
        }

        public IEnumerator MovePawn(Vector3 targetPosition, bool playRunAnimation = false)
        {
            // A sequence that exists but is not playing is killed with complete set to true, which
            // jumps it to its end state, so any completion callback such as the idle trigger still
            // fires.
            if (movementSequence != null && !movementSequence.IsPlaying())
            {
                movementSequence.Kill(true);
                movementSequence = null;
            }

            // A sequence that is still playing is awaited rather than cut short.
            if (movementSequence != null)
                yield return movementSequence.WaitForCompletion();

            yield return null;

            movementSequence = DOTween.Sequence();

            if (playRunAnimation)
                animator.SetTrigger(moveAnimationTrigger);

            // The starting facing is stored so the pawn turns back to it after the move.
            var storedRotation = transform.eulerAngles;
            // Duration is distance divided by moveSpeed; for example, 3.4 units takes 2 s.
            var distance       = Vector3.Distance(transform.position, targetPosition);

            // The look step is skipped when the pawn is already at the target, where there is no
            // direction to face.
            if (targetPosition != transform.position)
                movementSequence.Append(transform.DOLookAt(targetPosition, rotateInSeconds));

            movementSequence.Append(transform.DOMove(targetPosition, distance / moveSpeed).SetEase(Ease.Linear));
            movementSequence.Append(transform.DORotate(storedRotation, rotateInSeconds));
            movementSequence.OnComplete(() => { animator.SetTrigger(idleAnimationTrigger); });

            yield return movementSequence.WaitForCompletion();
        }

        public IEnumerator MoveAttack(Vector3 targetPosition, float distanceToTarget, Ease moveEase = Ease.InOutSine)
        {
            // Unlike MovePawn, a finished or paused sequence is killed without completing, so its
            // pending callbacks do not run.
            if (movementSequence != null && !movementSequence.IsPlaying())
            {
                movementSequence.Kill();
                movementSequence = null;
            }

            // The move trigger is set before any wait for a running sequence.
            animator.SetTrigger(moveAnimationTrigger);

            if (movementSequence == null)
            {
                movementSequence = DOTween.Sequence();
            }
            else
            {
                // The still-playing sequence is awaited, then a new one is built for the new steps.
                yield return movementSequence.WaitForCompletion();
                movementSequence = DOTween.Sequence();
            }

            var movement = targetPosition - transform.position;
            var direction = movement.normalized;
            // The pawn stops distanceToTarget short of the target. For a target 5 away with
            // distanceToTarget 1, it moves 4 units in about 3.01 s, and the attack starts near
            // 2.71 s. Already within range gives distance 0, duration 0 and an attack at time 0.
            var distance = Mathf.Max(0, movement.magnitude - distanceToTarget);
            var duration = distance / attackMoveSpeed;
            var attackAnimationStartTime = Mathf.Max(0f, duration - attackAnimationDuration);

            // The end point is recomputed along the original direction at the shortened distance.
            targetPosition = transform.position + direction * distance;

            movementSequence.Append(transform.DOLookAt(targetPosition, rotateInSeconds));
            // Join runs the move alongside the look rotation instead of after it.
            movementSequence.Join(transform.DOMove(targetPosition, duration).SetEase(moveEase));
            // InsertCallback places the attack at an absolute time in the sequence, so the attack
            // animation lines up with the end of the move.
            movementSequence.InsertCallback(attackAnimationStartTime, () =>
            {
                SpawnEffect(VisualEffectsPoolDataItem.GenericPawnAttack);


                animator.SetTrigger(attackAnimationTrigger);
            });
            movementSequence.AppendCallback(() =>
            {
                animator.SetTrigger(idleAnimationTrigger);

            });

            movementSequence.Play();

            yield return movementSequence.WaitForCompletion();
        }

        /// <summary>
        /// With the default values, the returned routine finishes after 0.5 s while the pawn is
        /// despawned after 1 s, so callers move on before the pawn leaves the scene.
        /// </summary>
        public Routine KillPawn()
        {
            SpawnEffect(VisualEffectsPoolDataItem.GenericPawnDeath);

            animator.SetTrigger(deathAnimationTrigger);
            deathAudio.PlayRandom();
            
            Routine.WaitForSeconds(deathAnimationDuration, () => { Despawn(); });
            
            return Routine.WaitForSeconds(deathFinishTime);
        }

        public void Despawn()
        {
            SimplePool.Despawn(gameObject);
        }

        public void SetPlayerColor(PlayerType playerType)
        {
            // Any player type other than RemotePlayer keeps the local material.
            var m = localPlayerMaterial;
            switch (playerType)
            {
                case PlayerType.RemotePlayer:
                    m = remotePlayerMaterial;
                    break;
                case PlayerType.Player:
                    m = localPlayerMaterial;
                    break;
            }
            for (int i = 0; i < rendererList.Length; i++)
            {
                rendererList[i].material = m;
            }
        }

        public void OnDespawn()
        {
            // The old sequence is dropped, not killed, so after reuse the next move builds a new
            // sequence without waiting on the old one.
            movementSequence = null;
        }

        protected void SpawnEffect(VisualEffectsPoolDataItem effect)
        {
            // The effect is spawned at the pawn's current position with identity rotation, and its
            // start routine is launched without keeping the returned routine.
            var pm = SimplePool.SpawnType(effect, transform.position, Quaternion.identity);

            if (pm == null)
            {
                Debug.LogError(effect + " is NULL");
            }

            var abilityEffect = pm.GetComponent<PlayAbilityEffect>();

            if (abilityEffect == null)
            {
                Debug.LogError(effect + " has no PlayAbilityEffect");
            }

            var routine = Routine.Start(abilityEffect.TriggerStartEffectRoutine(0, 1f));
        }
    }
}

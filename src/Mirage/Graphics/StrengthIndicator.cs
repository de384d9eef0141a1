/*
 * Shows a strength number as a floating label that appears only while the strength is at or above
 * a minimum. SetStrengthValue and SetMinStrengthValue compare values against that minimum and fire
 * spawn, despawn, increase or decrease animator triggers while refreshing the text. UpdatePosition
 * either snaps the indicator to a point or tweens it there, and SetPlayerSide chooses the
 * material. OnDisable clears the state so a reused instance starts hidden, at the origin, with
 * zero strength.
 */
using DG.Tweening;
using Pelsara.Framework.Animations;
using Pelsara.Mirage.Configs.Players;
using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
    [RequireComponent(typeof(Animator))]
    public class StrengthIndicator : MonoBehaviour
    {
        [SerializeField] private Renderer[] renderers;
        [SerializeField] private TextMesh textMesh;
        [SerializeField] private Material localPlayerMaterial;
        [SerializeField] private Material remotePlayerMaterial;

        /// <summary>
        /// Trigger names set in the inspector and passed to Animator.SetTrigger.
        /// </summary>
        [SerializeField, AnimatorState] private string spawnTrigger;
        [SerializeField, AnimatorState] private string despawnTrigger;
        [SerializeField, AnimatorState] private string increaseTrigger;
        [SerializeField, AnimatorState] private string decreaseTrigger;

        /// <summary>
        /// Holds the running movement tween, which is killed before a new one starts and when the
        /// component is disabled.
        /// </summary>
        private Tweener followTween;

        private Animator animator;
        /// <summary>
        /// Tracks whether the spawn trigger fired more recently than despawn; UpdatePosition uses
        /// it to choose between snapping and tweening.
        /// </summary>
        private bool spawned;

        private int minStrength;
        private int currentStrength;

        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        private void OnDisable()
        {
            currentStrength = 0;
            // The origin doubles as a "not yet placed" marker, so the first UpdatePosition after a
            // disable snaps instead of tweening.
            transform.position = Vector3.zero;

            spawned = false;

            if(followTween != null)
            {
                followTween.Kill();
            }

            followTween = null;
        }

        private void Spawn()
        {
            animator.SetTrigger(spawnTrigger);
            textMesh.text = currentStrength.ToString();

            spawned = true;
        }

        private void Despawn()
        {
            animator.SetTrigger(despawnTrigger);
            spawned = false;
        }

        private void UpdateVisualsIncrease()
        {
            animator.SetTrigger(increaseTrigger);
            textMesh.text = currentStrength.ToString();
        }

        private void UpdateVisualsDecrease()
        {
            animator.SetTrigger(decreaseTrigger);
            textMesh.text = currentStrength.ToString();
        }
        
        public void SetMinStrengthValue(int newValue)
        {
            minStrength = newValue;

            // While inactive, only the threshold is stored and nothing is shown or hidden; later
            // strength changes are measured against it.
            if(isActiveAndEnabled)
            {
                if(spawned && currentStrength < minStrength)
                {
                    Despawn();
                }
                else if(!spawned && currentStrength >= minStrength)
                {
                    Spawn();
                }
            }
        }

        public void SetStrengthValue(int newValue)
        {
            int previousValue = currentStrength;
            currentStrength = newValue;

            // Example with a minimum of 3: going from 2 to 5 spawns, 5 to 4 plays the decrease, 4
            // to 1 despawns, and 2 to 1 does nothing. Setting the same value again changes
            // nothing.
            if(newValue < previousValue)
            {
                if(newValue < minStrength && previousValue >= minStrength)
                {
                    Despawn();
                }
                else if(newValue >= minStrength)
                {
                    UpdateVisualsDecrease();
                }
            }

            if(newValue > previousValue)
            {
                if(newValue >= minStrength && previousValue < minStrength)
                {
                    Spawn();
                }
                else if(newValue >= minStrength)
                {
                    UpdateVisualsIncrease();
                }
            }
        }

        public void UpdatePosition(Vector3 position, float moveSpeed = 1)
        {
            // Snaps when hidden or still at the origin; otherwise the indicator glides from where
            // it stands.
            if(spawned == false || transform.position == Vector3.zero)
            {
                transform.position = position;
                return;
            }

            TweenPosition(position, moveSpeed);
        }

        private void TweenPosition(Vector3 targetPosition, float moveSpeed)
        {
            if(followTween != null)
            {
                followTween.Kill();
            }

            var startPosition = transform.position;
            float totalDistance = Vector3.Distance(startPosition, targetPosition);
            // Duration is distance over speed, so 4 units at speed 2 takes 2 seconds. moveSpeed
            // must be positive for a finite duration.
            float totalDuration = totalDistance / moveSpeed;

            // The tween drives a fraction from 0 to 1 and lerps between the captured start and the
            // target. A new call restarts from the current position.
            followTween = DOTween.To(fraction => transform.position = Vector3.Lerp(startPosition, targetPosition, fraction), 0, 1, totalDuration)
                                 .SetEase(Ease.InOutSine);
        }

        public void SetPlayerSide(PlayerType playerType)
        {
            SetPlayerColor(playerType);
        }

        private void SetPlayerColor(PlayerType playerType)
        {
            // Any player type other than RemotePlayer gets the local material.
            var material = localPlayerMaterial;

            if(playerType == PlayerType.RemotePlayer)
            {
                material = remotePlayerMaterial;
            }

            for(int i = 0; i < renderers.Length; i++)
            {
                renderers[i].material = material;
            }
        }
    }
}

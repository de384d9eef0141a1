/*
 * Plays an ability animation on a pooled object when the HeroVisuals of its parent reports zero
 * strength. The parent is looked up at the end of the spawn frame, and OnDespawn removes the
 * strength handler added then.
 */
using Pelsara.Framework.Animations;
using Pelsara.Framework.Routines;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
    public class PlayAnimationOnDeath : MonoBehaviour, IOnSpawn, IOnPool, IOnDespawn
    {
        private Animator animator;
        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string spawnAnimationTrigger = "Ability";
        [SerializeField]
        [AnimatorState]
        private string abilityState = "Ability";
        [SerializeField]
        private float spawnAnimationDelay = .5f;

        private HeroVisuals heroVisuals;
        
        public void OnPool()
        {
            // Cached once per pooled instance, taken from the same object.
            animator = GetComponent<Animator>();
        }
        
        public void OnSpawn()
        {
            Routine.Start(WaitForFrame());
        }

        private System.Collections.IEnumerator WaitForFrame()
        {
            yield return new WaitForEndOfFrame();
            // Needs a parent with HeroVisuals by the end of the spawn frame.
            heroVisuals = transform.parent.GetComponent<HeroVisuals>();
            heroVisuals.OnStrenghtChanged += OnStrengthChanged;
        }

        private void OnStrengthChanged()
        {
            if (heroVisuals.Item.Strength == 0)
            {        
                // The trigger fires spawnAnimationDelay seconds after strength reaches zero, and
                // each drop to zero schedules its own call.
                Routine.WaitForSeconds(spawnAnimationDelay, PlayAnimation);
            }
        }

        private void PlayAnimation()
        {
            // Skipped when the base layer is already in the ability state, so the animation is not
            // restarted.
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName(abilityState))
            {
                animator.SetTrigger(spawnAnimationTrigger);
            }
        }

        public void OnDespawn()
        {
            heroVisuals.OnStrenghtChanged -= OnStrengthChanged;
        }
    }
}

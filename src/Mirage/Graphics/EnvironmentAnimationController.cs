/*
 * Shakes the rotation of a set of transforms with DOTween. Pressing Z in Update toggles between
 * starting a 60-second shake on every object and killing those tweens. activeTweens is sized in
 * Awake to match affectedObjects, so index i in both arrays refers to the same object.
 */
using DG.Tweening;
using UnityEngine;

namespace Pelsara.Mirage.Graphics {
    public class EnvironmentAnimationController : MonoBehaviour {
        [SerializeField]
        private Transform[] affectedObjects;
        [SerializeField]
        public Vector3 strength;
        [SerializeField]
        public float strengthModifier;
        [SerializeField]
        public int frequency;
        [SerializeField]
        public float randomness;
        Tweener[] activeTweens;
        bool playing = false;

        void Awake()
        {
            this.activeTweens = new Tweener[this.affectedObjects.Length];
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Z))
            {
                if (playing == false)
                {
                    playing = true;
                    this.StartObjectsShake();
                }
                else
                {
                    playing = false;
                    this.StopObjectsShake();
                }
            }
        }

        public void StartObjectsShake()
        {
            for (int i = 0; i < affectedObjects.Length; i++)
            {
                // The arguments are duration 60 s, strength, vibrato from frequency, randomness
                // and fade-out on. Strength is strengthModifier squared: for example, 3 gives 9 on
                // each axis.
                activeTweens[i] = affectedObjects[i].DOShakeRotation(60, strengthModifier*strengthModifier, frequency, randomness, true);
            }
        }

        public void StopObjectsShake()
        {
            for (int i = 0; i < activeTweens.Length; i++)
            {
                // Slots stay null until StartObjectsShake has run, so a stop before any start does
                // nothing.
                if (activeTweens[i] != null)
                    activeTweens[i].Kill();
            }
        }
    }
}

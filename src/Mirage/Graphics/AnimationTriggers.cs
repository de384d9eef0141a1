using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
    /// <summary>
    /// Particle systems of a pawn that are switched on and off by their index, such as the effects
    /// looping while a hero's ability plays.
    /// </summary>
    public class AnimationTriggers : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem[] particles = new ParticleSystem[0];

        public void PlayParticle(int id)
        {
            particles[id].Play();
        }

        public void StopParticle(int id)
        {
            particles[id].Stop();
        }
    }
}

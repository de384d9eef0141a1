using System;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;

namespace Pelsara.Framework.Audio
{
    /// <summary>
    /// A sound as set up in the inspector: its clip, played and stopped through IAudioService.
    /// </summary>
    [Serializable]
    public class AudioContext
    {
        [SerializeField]
        private AudioClip clip;

        public AudioClip Clip
        {
            get { return clip; }
        }

        public void Play(double delay = 0f)
        {
            Play(null, delay);
        }

        /// <summary>
        /// Plays the sound from the source object (none: not placed in the scene) after the delay.
        /// </summary>
        public void Play(GameObject source, double delay = 0f)
        {
            Service<IAudioService>.Instance?.PlaySound(this, source, delay);
        }

        public void Stop(bool hardStop = false)
        {
            Service<IAudioService>.Instance?.StopPlayingSound(this, hardStop);
        }
    }
}

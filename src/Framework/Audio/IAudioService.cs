using UnityEngine;

namespace Pelsara.Framework.Audio
{
    /// <summary>
    /// Plays and stops the sounds of AudioContexts.
    /// </summary>
    public interface IAudioService
    {
        AudioPlayer PlaySound(AudioContext context, GameObject source = null, double delay = 0f);

        void StopPlayingSound(AudioContext context, bool hardStop = false);
    }
}

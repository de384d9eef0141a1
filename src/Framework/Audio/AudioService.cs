using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Framework.Audio
{
    /// <summary>
    /// The IAudioService of a player without sound output: it keeps a player for each context
    /// playing, and stopping a context stops its players.
    /// </summary>
    public class AudioService : IAudioService
    {
        private readonly Dictionary<AudioContext, List<AudioPlayer>> playing = new Dictionary<AudioContext, List<AudioPlayer>>();

        public AudioPlayer PlaySound(AudioContext context, GameObject source = null, double delay = 0f)
        {
            AudioPlayer player = new AudioPlayer();
            List<AudioPlayer> players;
            if (!playing.TryGetValue(context, out players))
            {
                playing[context] = players = new List<AudioPlayer>();
            }
            players.Add(player);
            return player;
        }

        public void StopPlayingSound(AudioContext context, bool hardStop = false)
        {
            List<AudioPlayer> players;
            if (playing.TryGetValue(context, out players))
            {
                players.ForEach(player => player.Stop());
                playing.Remove(context);
            }
        }
    }
}

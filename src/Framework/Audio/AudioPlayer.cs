namespace Pelsara.Framework.Audio
{
    /// <summary>
    /// One playing sound of an AudioContext, which can be paused, resumed and stopped.
    /// </summary>
    public class AudioPlayer
    {
        private bool playing = true;
        private bool paused;

        public void Pause()
        {
            paused = playing;
        }

        public void Resume()
        {
            paused = false;
        }

        public void Stop()
        {
            playing = paused = false;
        }
    }
}

namespace Pelsara.Framework.Audio
{
    /// <summary>
    /// The music and sound settings, and the music playing.
    /// </summary>
    public interface IMusicService
    {
        bool IsMusicMuted { get; set; }

        bool IsSoundMuted { get; set; }

        float MusicVolume { get; set; }

        float SoundVolume { get; set; }

        void PauseMusic();
    }
}

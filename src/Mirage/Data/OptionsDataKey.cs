namespace Pelsara.Mirage.UI.Windows.Options
{
    /// <summary>
    /// Keys of the player options kept on the device.
    /// </summary>
    public enum OptionsDataKey
    {
        CardLogEnabled,
        MusicMuted,
        MusicVolume,
        QualityLevel,
        SoundFXMuted,
        SoundFXVolume,
    }
}

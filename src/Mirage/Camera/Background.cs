namespace Pelsara.Mirage.Camera
{
    /// <summary>
    /// The backgrounds the BackgroundController can show; its textures are indexed by this value.
    /// </summary>
    public enum Background
    {
        Standard,
        Casual,
        Ranked,
        StageNeutral,
        StageRush,
        StagePreserve,
        StageBesiege,
        StageFlood,
        StageDragon,
    }
}

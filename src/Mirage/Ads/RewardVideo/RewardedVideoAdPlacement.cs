namespace Pelsara.Mirage.Ads.RewardVideo
{
    /// <summary>
    /// Where in the game a rewarded video is offered.
    /// </summary>
    public enum RewardedVideoAdPlacement
    {
        Default,
    }
}

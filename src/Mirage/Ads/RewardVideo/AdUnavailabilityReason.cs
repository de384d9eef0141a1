namespace Pelsara.Mirage.Ads.RewardVideo
{
    /// <summary>
    /// Why a rewarded video could not be shown or rewarded.
    /// </summary>
    public enum AdUnavailabilityReason
    {
        None,
        NoAdNetwork,
        NoVideoAvailable,
        NotWatchedToEnd,
    }
}

namespace Pelsara.Mirage.Analytics
{
    /// <summary>
    /// Keys of the analytics values kept on the device; Invalid is the key of no value.
    /// </summary>
    public enum AnalyticsDataKey
    {
        Invalid,
        CampaignPlayed,
        CampaignWon,
        CasualPlayed,
        CasualWon,
        GameTurns,
        GemsBalance,
        GemsBought,
        GemsEarned,
        GemsSpent,
        GoldBalance,
        GoldBought,
        GoldEarned,
        GoldSpent,
        RankedPlayed,
        RankedWon,
        TimeLoadingStarted,
        TimeMatchStarted,
        TimeMatchmakingStarted,
        TutorialCompleted,
        UserId,
        UserLevel,
        UserRank,
        UserTrophies,
        Username,
        WildcardBalance,
        WildcardBought,
        WildcardEarned,
        WildcardSpent,
    }
}

namespace Pelsara.Mirage.IAP
{
    /// <summary>
    /// Tells whether an ad blocker hides the game's ads. A build with no ad network shows none, so
    /// none can be blocked.
    /// </summary>
    public class AdBlockDetector
    {
        public bool AdBlockerIsActive()
        {
            return false;
        }
    }
}

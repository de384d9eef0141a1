namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    /// <summary>
    /// A fused card as the server sends it: its id, experience and level after the fusion.
    /// </summary>
    public class FusedCardData
    {
        public string cardId;
        public int exp;
        public int level;
    }
}

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    /// <summary>
    /// Has no fields; the message type alone triggers the event.
    /// </summary>
    public class MessageReceiveMatchmakingStarted
    {
        // Empty on purpose. Serialize message and trigger the correct event.
    }
    
}

/*
 * Carries no fields; only its type matters when it is received.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveMatchmakingCancelled
    {
    }
}

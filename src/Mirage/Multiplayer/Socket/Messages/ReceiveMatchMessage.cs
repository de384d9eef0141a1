/*
 * Base for match replies, holding echo, the same field name that SendMatchMessage writes its
 * request id to.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class ReceiveMatchMessage
    {
        public string echo;
    }
}

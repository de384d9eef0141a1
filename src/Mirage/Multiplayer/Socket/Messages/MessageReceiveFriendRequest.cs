/*
 * Incoming friend request: the sender and an array of status strings.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveFriendRequest
    {
        public string from;
        public string[] status;
    }
}

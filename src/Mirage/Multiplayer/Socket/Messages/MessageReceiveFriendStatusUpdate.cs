/*
 * Presence change for one friend: sender, online flag, and an availability status enum value.
 */
using Pelsara.Mirage.Friends;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveFriendStatusUpdate
    {
        public string from;
        public bool online;
        public FriendAvaiabilityStatus status;
    }
}

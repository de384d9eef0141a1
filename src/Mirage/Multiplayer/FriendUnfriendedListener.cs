/*
 * Maps a FRIEND_UNFRIEND message to the id held in its from field, copied unchanged. ParseMessage
 * always returns true, and nothing else is read from the message.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    public class FriendUnfriendedListener : ServerMessageListener<MessageReceiveFriendUnfriended, string>
    {

        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.FRIEND_UNFRIEND; }
        }

        protected override bool ParseMessage(MessageReceiveFriendUnfriended message, out string friendId)
        {
            friendId = message.from;
            return true;
        }

    }
}

/*
 * Friend search reply, carrying only an array of status strings.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveFriendFound
    {
        public string[] status;
    }
}

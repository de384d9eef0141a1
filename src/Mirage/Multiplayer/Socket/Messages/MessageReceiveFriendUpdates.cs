/*
 * Batch of friend entries, each given as an array of strings.
 */
using Pelsara.Mirage.Friends;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveFriendUpdates
    {
        public string[][] friends;
    }
}

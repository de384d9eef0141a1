/*
 * Notice that the named sender removed the player as a friend.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveFriendUnfriended
    {
        public string from;
    }
}

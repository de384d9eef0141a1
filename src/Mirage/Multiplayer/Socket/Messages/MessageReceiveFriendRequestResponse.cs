/*
 * Answer to a friend request: sender, accepted flag and status strings.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveFriendRequestResponse
    {
        public string from;
        public bool accepted;
        public string[] status;
    }
}

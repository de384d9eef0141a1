/*
 * Server time reply; the time arrives as a string and is not parsed here.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveServerTime
    {
        public string time;
    }
}

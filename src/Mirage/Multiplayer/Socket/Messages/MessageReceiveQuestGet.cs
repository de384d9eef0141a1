/*
 * Quest reply holding quests as plain integers, unlike the string-array lists elsewhere.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveQuestGet
    {
        public int[] quests;
    }
}

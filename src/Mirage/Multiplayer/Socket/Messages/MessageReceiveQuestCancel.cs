/*
 * Quest list after a cancel, each quest an array of strings.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveQuestCancel
    {
        public string[][] quests;
    }
}

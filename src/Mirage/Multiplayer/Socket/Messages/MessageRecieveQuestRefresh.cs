/*
 * Refreshed quest list as string arrays, together with updated timer configuration.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageRecieveQuestRefresh
    {
        public string[][] quests;
        public TimerConfigData timers;
    }
}

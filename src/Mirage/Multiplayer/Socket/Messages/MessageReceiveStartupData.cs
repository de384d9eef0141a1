/*
 * Startup reply: config hash, maintenance strings, version, config, user data, timers, and the id
 * of a match still active.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveStartupData
    {
        public string hash;
        public string[] maintenance;
        public string version;
        public ConfigData config;
        public UserStartupData user;
        public TimerConfigData timers;
        public string activeMatchId;
    }
}

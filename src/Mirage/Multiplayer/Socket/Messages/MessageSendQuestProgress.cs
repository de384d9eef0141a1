/*
 * Sends quest progress; the questId argument goes out under the key "index", not "questIndex" as
 * in the other quest messages.
 */
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendQuestProgress : Pelsara.Obbetro.Messages.BaseSocketMessage
    {
        public MessageSendQuestProgress(int questId)
        {
            var rootObject = new JSONObject();

            rootObject.AddField("index", questId);
            this.data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 1078; }
        }
    }
}

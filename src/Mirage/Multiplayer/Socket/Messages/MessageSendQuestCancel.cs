/*
 * Cancels the quest at the given index; the body holds only "questIndex".
 */
using Pelsara.Obbetro.Messages;
using Obbetro;
using UnityEngine;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendQuestCancel : BaseSocketMessage
    {
        public MessageSendQuestCancel(int questIndex)
        {
            data = new JSONObject();
            data.AddField("questIndex", questIndex);
        }

        public override int MessageTypeID
        {
            get { return 112; }
        }
    }
}

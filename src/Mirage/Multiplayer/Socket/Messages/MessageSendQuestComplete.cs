/*
 * Claims completion of the quest at the given index, in the same one-field shape as the cancel
 * message.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;
using UnityEngine;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendQuestComplete : BaseSocketMessage
    {
        public MessageSendQuestComplete(int questIndex)
        {
            data = new JSONObject();
            data.AddField("questIndex", questIndex);
        }

        public override int MessageTypeID
        {
            get { return 110; }
        }
    }
}

/*
 * Asks for the quest list. The constructor sets no body, leaving data as the base class sets it.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;
using UnityEngine;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendQuestGet : BaseSocketMessage
    {
        public MessageSendQuestGet()
        {
            // Empty on purpose.
        }

        public override int MessageTypeID
        {
            get { return 114; }
        }
    }
}

/*
 * Asks for a quest refresh with no fields; the body stays as the base class sets it.
 */
using Pelsara.Obbetro.Messages;
using UnityEngine;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendQuestRefresh : BaseSocketMessage
    {
        public MessageSendQuestRefresh()
        {
            // Empty on purpose.
        }

        public override int MessageTypeID
        {
            get { return 116; }
        }
    }
}

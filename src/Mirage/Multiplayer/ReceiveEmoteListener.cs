/*
 * Maps the emote name in a match-emote message to an EmoteVisualsDataItem through a name lookup on
 * Enum<EmoteVisualsDataItem>.
 */
using Pelsara.Framework.Enums;
using Pelsara.Mirage.Graphics.EmoteVisualization;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer
{
    public class ReceiveEmoteListener : ServerMessageListener<EmoteData, EmoteVisualsDataItem>
    {
        protected override Socket.Messages.SocketReceiveMessageType socketMessageType
        {
            get
            {
                return Socket.Messages.SocketReceiveMessageType.MATCH_EMOTE;
            }
        }

        protected override bool ParseMessage(EmoteData message, out EmoteVisualsDataItem emote)
        {
            emote = Enum<EmoteVisualsDataItem>.GetEnumItemByName(message.emote);
            // When the lookup yields null, the out value stays null and the message is rejected
            // with false.
            if (emote == null)
            {
                return false;
            }

            return true;
        }
    }
}

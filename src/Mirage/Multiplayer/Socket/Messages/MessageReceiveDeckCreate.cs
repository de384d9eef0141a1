/*
 * Reply to deck creation, holding the new deck's id.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveDeckCreate
    {
        public string deckId;
    }
}

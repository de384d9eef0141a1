/*
 * Sends an emote in a match. Fields are added to the data the base constructor created, so the
 * echo id stays in the body.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendEmote : SendMatchMessage
    {
        public MessageSendEmote(string matchId, string emoteId)
        {
            data.AddField("matchId", matchId);
            data.AddField("emote", emoteId);
        }
        
        public override int MessageTypeID
        {
            get { return 86; }
        }
    }
}

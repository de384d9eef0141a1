/*
 * Requests startup data and sends the client's config hash; the startup reply carries a hash field
 * of its own.
 */
using Pelsara.Obbetro.Messages;
using UnityEngine;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendStartupDataRequest : BaseSocketMessage
    {
        public MessageSendStartupDataRequest(string configHash)
        {
            var rootObject = new JSONObject();

            rootObject.AddField("hash", configHash);

            data = rootObject;
        }
        
        public override int MessageTypeID
        {
            get { return 40; }
        }
    }
}

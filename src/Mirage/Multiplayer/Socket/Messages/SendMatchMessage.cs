/*
 * Base for match requests: each instance gets a new GUID string as its request id, written as
 * "echo" into a fresh body. Subclasses must add to data rather than replace it, or the echo is
 * lost.
 */
using System;
using Obbetro;
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public abstract class SendMatchMessage : BaseSocketMessage
    {
        private string requestId;

        public SendMatchMessage()
        {
            requestId = Guid.NewGuid().ToString();
            data = new JSONObject();
            data.AddField("echo", requestId);
        }        
        
        public string RequestId
        {
            get { return requestId; }
        }
    }
}

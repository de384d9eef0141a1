/*
 * Produces the text written to the socket. Encode passes through JSON or raw text, and EncodeEmit
 * wraps a packet in the emitter envelope of id, type and a two-element data array.
 */
using System.Collections.Generic;

namespace Obbetro
{
    public class ObbetroEncoder
    {
        public string Encode(ObbetroPacket packet)
        {
            // Stays empty when the packet carries neither JSON nor raw text.
            string json = string.Empty;

            if (packet.JSONData != null)
            {
                json = packet.JSONData.ToString();
            }
            else if (packet.RawData != null)
            {
                json = packet.RawData;
            }

            return json;
        }

        public string EncodeEmit(ObbetroPacket packet)
        {			
            if (packet.RawData != null)
            {
				return packet.RawData;
            }

            Dictionary<string, JSONObject> obj = new Dictionary<string, JSONObject>();
            obj.Add("id", JSONObject.Create(packet.PacketId));
            obj.Add("type", JSONObject.Create((int)ObbetroEmitterType.emit));
            // Element 0 is the channel name and element 1 the payload. This matches what the
            // receiving side reads with list[0] and list[1].
            obj.Add("data", new JSONObject(new JSONObject[]
               {
                   //name
                   JSONObject.CreateStringObject(packet.channel),
                   //data
                   packet.JSONData
               }));

			JSONObject json = new JSONObject(obj);

			packet.RawData = json.ToString();

			return packet.RawData;
        }
    }
}

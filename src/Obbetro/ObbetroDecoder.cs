/*
 * Turns a received WebSocket text frame into an ObbetroPacket, tagging its type by marker
 * substring and keeping the raw text beside any parsed JSON.
 */
using System;
using WebSocketSharp;

namespace Obbetro
{
	public class ObbetroDecoder
	{

		public ObbetroPacket Decode(MessageEventArgs e)
		{
			return Decode(e.Data);
		}

		public ObbetroPacket Decode(string data)
		{
			ObbetroPacket packet = new ObbetroPacket();

			UnityEngine.Debug.LogFormat("received [{0}]", data);
			packet.ObbetroPacketType = ObbetroPacketTypeParser.Parse(data);
			packet.RawData = data;

			// If parsing throws, JSONData stays null after a logged warning.
			try
			{
				packet.JSONData = new JSONObject(data);
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.LogWarningFormat("Error parsing JSON {0}", ex.Message);
			}

			return packet;
		}
	}
}

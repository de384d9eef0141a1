/*
 * Represents one message, holding raw text and/or parsed JSON, its detected type, a channel for
 * emitter envelopes, an id and an optional expiry time.
 */
using System;

namespace Obbetro
{
	public class ObbetroPacket
	{
		/// <summary>
		/// Shared by all packets. QueuePacket pre-increments it, so the first queued packet gets id
		/// 1.
		/// </summary>
		public static int PacketCounter;

		private int packetId;

		public int PacketId
		{
			get
			{
				return packetId;
			}
			set
			{
				//Packet id has to be set in some scoping with the data
				packetId = value;
				// Packets built only from raw text keep the id in this field alone, with nothing
				// written into their payload.
				if (JSONData != null)
				{
					JSONData.SetField("id", value);
				}
			}
		}

		public ObbetroPacketType ObbetroPacketType;
		public JSONObject JSONData;
		public string RawData;

		/// <summary>
		/// Used by EncodeEmit as the envelope's channel name unless the three-argument constructor
		/// sets another.
		/// </summary>
		public string channel = "data";

		private DateTime expiryTime;

		public bool IsExpired
		{
			get
			{
				// A default DateTime means the packet never expires.
				return expiryTime == default(DateTime) ? false : DateTime.Now > expiryTime;
			}
		}

		public ObbetroPacket()
		{

		}

		public ObbetroPacket(DateTime expireAt) : this()
		{
			expiryTime = expireAt;
		}

		public ObbetroPacket(string rawData, DateTime expireAt) : this(expireAt)
		{
			RawData = rawData;
		}

		public ObbetroPacket(JSONObject json, DateTime expireAt) : this(expireAt)
		{
			JSONData = json;
		}

		public ObbetroPacket(string channel, JSONObject json, DateTime expireAt) : this(expireAt)
		{
			this.channel = channel;
			JSONData = json;
		}
	}
}

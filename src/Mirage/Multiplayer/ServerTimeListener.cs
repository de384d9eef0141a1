/*
 * Turns a SERVER_TIME socket message into a DateTime by reading its time string as an unsigned
 * Unix timestamp.
 */
using System;
using UnityEngine;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
	public class ServerTimeListener : ServerMessageListener<MessageReceiveServerTime, DateTime>
	{
		#region ServerMessageListener implementation

		protected override SocketReceiveMessageType socketMessageType {
			get {
				return SocketReceiveMessageType.SERVER_TIME;
			}
		}

		protected override bool ParseMessage(MessageReceiveServerTime message, out DateTime timeStamp)
		{
			// ulong.Parse throws on a null, negative or non-numeric string rather than returning
			// false.
			timeStamp = DateTimeExtensions.FromUnixTimestamp(ulong.Parse(message.time));
			return true;
		}

		#endregion
	}
}

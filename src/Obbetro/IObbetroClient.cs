using System;
using Obbetro;
using Pelsara.Obbetro.Messages;
using Pelsara.Pangaea.Client;
using Promises;

namespace Pelsara.Obbetro
{
	/// <summary>
	/// The game's link to its game server: logs a Pangaea user in on the socket, sends typed
	/// messages and hands each received message to the callbacks of its type id.
	/// </summary>
	public interface IObbetroClient
	{
		/// <summary>
		/// Connects with the user's access token; resolves once the socket is open.
		/// </summary>
		IPromise Login(PangaeaUser user);

		void Logout();

		/// <summary>
		/// Queues the message; the default expiresAt never expires.
		/// </summary>
		void Emit(BaseSocketMessage message, DateTime expiresAt = default(DateTime));

		/// <summary>
		/// Calls back with the data of every message of this type id, read as TMessage.
		/// </summary>
		void On<TMessage>(int messageType, Action<TMessage> callback);

		void OnObbetroEvent(ObbetroEventType type, Action<ObbetroEvent> callback);
	}
}

namespace Obbetro
{
	/// <summary>
	/// Kinds of events an Obbetro client raises to its handlers. The upper-case ones come from the
	/// socket client; the on* ones are the numbers the WebGL page script reports.
	/// </summary>
	public enum ObbetroEventType
	{
		CONNECT,
		DISCONNECT,
		OPEN,
		CLOSE,
		ERROR,
		HANDSHAKE_ERR,
		MESSAGE,
		EMIT,
		TIMESTAMP,
		PACKET_EXPIRED,
		RECONNECT_END,
		onOpen,
		onEnd,
		onClose,
		onError
	}
}

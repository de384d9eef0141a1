namespace Obbetro
{
	/// <summary>
	/// What a received text is, as told by ObbetroPacketTypeParser from its prefix.
	/// </summary>
	public enum ObbetroPacketType
	{
		DATA,
		PING,
		PONG,
		ID,
		CLOSE
	}
}

namespace Obbetro
{
	/// <summary>
	/// The "type" of an emitter message: an emit carries [channel, payload], a response acknowledges
	/// the emit with the same id.
	/// </summary>
	public enum ObbetroEmitterType
	{
		emit = 0,
		response = 1
	}
}

namespace Pelsara.Obbetro
{
	/// <summary>
	/// The event given to the callback of a WebGL emit.
	/// </summary>
	public class SocketEvent
	{
	}
}

using System;

namespace Pelsara.Obbetro
{
	/// <summary>
	/// Static events of the socket client that any part of the game may watch: error replies of the
	/// server (code and message) and the connection being made or given up.
	/// </summary>
	public static class ObbetroClientEventManager
	{
		public static event Action<int, string> ErrorEvent;

		public static event Action<bool, string> ConnectedEvent;

		public static void DispatchError(int code, string message)
		{
			if (ErrorEvent != null)
			{
				ErrorEvent(code, message);
			}
		}

		public static void DispatchConnected(bool success, string message)
		{
			if (ConnectedEvent != null)
			{
				ConnectedEvent(success, message);
			}
		}
	}
}

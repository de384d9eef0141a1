using System.Collections.Generic;
using Obbetro;

namespace Pelsara.Obbetro.Messages
{
	/// <summary>
	/// A message the client sends to the game server: its type id and a JSON object of data. It is
	/// sent through IObbetroClient.Emit as {"type": MessageTypeID, "data": data}; a message that sets
	/// no data sends an empty object.
	/// </summary>
	public abstract class BaseSocketMessage
	{
		protected JSONObject data;

		public abstract int MessageTypeID { get; }

		public JSONObject ToJSON()
		{
			var json = new JSONObject(new Dictionary<string, JSONObject>());
			json.AddField("type", MessageTypeID);
			json.AddField("data", data ?? new JSONObject(new Dictionary<string, JSONObject>()));
			return json;
		}
	}
}

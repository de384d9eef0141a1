/*
 * Carries an event type and an optional JSON payload, queued by the client's socket callbacks and
 * dispatched to handlers in Update.
 */
namespace Obbetro
{
	public class ObbetroEvent
	{
		

		/// <summary>
		/// Leaves data null for events without a payload, such as OPEN or CLOSE.
		/// </summary>
		public ObbetroEvent(ObbetroEventType type)
			: this(type, null)
		{
		}

		public ObbetroEvent(ObbetroEventType type, JSONObject data)
		{
			this.type = type;
			this.data = data;
		}

		public ObbetroEvent(JSONObject data)
		{
			//only message type can contain JSONObject
			type = ObbetroEventType.MESSAGE;
			this.data = data;
		}

		public ObbetroEventType type
		{
			get;
			set;
		}

		public JSONObject data
		{
			get;
			set;
		}

		public override string ToString()
		{
			return string.Format("[ObbetroEvent: name={0}, data={1}]", type, data);
		}
	}
}

/*
 * Builds an outgoing socket message whose JSON data holds the given ad id under the key "ad".
 */
namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    using Pelsara.Obbetro.Messages;
    using global::Obbetro;

	public class MessageSendAdWatched : BaseSocketMessage
	{
		public MessageSendAdWatched(string adId)
		{
			var jsonData = new JSONObject();
			jsonData.AddField ("ad", adId);
			data = jsonData;
		}

		public override int MessageTypeID
		{
			get
			{
				return 220;
			}
		}
	}
}

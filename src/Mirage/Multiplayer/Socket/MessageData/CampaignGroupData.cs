/*
 * Holds only the string id of one campaign group.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData {
	public class CampaignGroupData {
		public string id;
	}
}

/*
 * Groups the campaign's group entries and stage entries in two arrays.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData {
	public class CampaignConfigData {
		public CampaignGroupData[] groups;
		public CampaignStageData[] stages;
	}
}

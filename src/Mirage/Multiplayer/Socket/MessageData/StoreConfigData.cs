/*
 * Three string settings named itunes, google and rewards.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData {
	public class StoreConfigData {
		public string itunes;
		public string google;
		public string rewards;
	}
}

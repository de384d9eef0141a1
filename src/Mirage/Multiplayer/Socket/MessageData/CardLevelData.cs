namespace Pelsara.Mirage.Multiplayer.Socket.MessageData {
	/// <summary>
	/// Per-level card stats. The ability is a JSON string.
	/// </summary>
	public class CardLevelData {
		public int manaCostModifier;
		public int strength;
		public string ability; // ability is in json
	}
}

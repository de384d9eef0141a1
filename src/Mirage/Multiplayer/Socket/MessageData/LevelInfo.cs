namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using Pelsara.Mirage.Client;
    using Pelsara.Mirage.Multiplayer;
    using Pelsara.Mirage.Multiplayer.Socket;

    /// <summary>
    /// XP and HP for a certain level
    /// </summary>
    public class LevelInfo 
	{
		public int level;
		public int experience; // xp
		public int baseHP;
    }
}

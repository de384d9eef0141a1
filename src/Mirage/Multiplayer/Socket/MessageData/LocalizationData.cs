/*
 * Holds a url and a hash string for one localization entry.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using Pelsara.Mirage.Configs.Decks;

    public class LocalizationData
	{
		public string url;
		public string hash; 
    }
}

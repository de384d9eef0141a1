/*
 * Classifies incoming frame text by searching for fixed marker strings anywhere within it.
 */
using System;

namespace Obbetro
{
	public static class ObbetroPacketTypeParser
	{
		public static readonly string CLOSE    = "obbetro::server::close";
		public static readonly string PING     = "obbetro::ping::";
		public static readonly string PONG     = "obbetro::pong::";
		public static readonly string ID       = "obbetro::id::";


		public static ObbetroPacketType Parse(string data)
		{
			// The checks run in order (PONG, PING, ID, CLOSE) and the first marker found wins.
			// Text containing none of them counts as DATA.
			if (data.IndexOf(ObbetroPacketTypeParser.PONG) >= 0)
			{
				return ObbetroPacketType.PONG;
			}
			else if (data.IndexOf(ObbetroPacketTypeParser.PING) >= 0)
			{
				return ObbetroPacketType.PING;
			}
			else if (data.IndexOf(ObbetroPacketTypeParser.ID) >= 0)
			{
				return ObbetroPacketType.ID;
			}
			else if (data.IndexOf(ObbetroPacketTypeParser.CLOSE) >= 0)
			{
				return ObbetroPacketType.CLOSE;
			}
			else
			{
				return ObbetroPacketType.DATA;
			}
		}
	}
}

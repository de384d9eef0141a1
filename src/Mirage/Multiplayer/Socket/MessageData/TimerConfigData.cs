/*
 * Three unsigned 64-bit values: current, rank reset and quest reset.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using Pelsara.Mirage.Configs;

    public class TimerConfigData {
		public ulong current;
		public ulong rankReset;
		public ulong questReset;
	}
}

using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Timers;
using Xunit;

namespace Mirage.Tests
{
    /// <summary>The client's clock, as the timer service keeps it from the server's time.</summary>
    public class TimerTests
    {
        [Fact]
        public void TimerServiceTakesTheServerTime()
        {
            GameSession.Ready();

            DateTime server = GameSession.Reply<ServerTimeListener, DateTime>(service => service.SendServerTimeRequest());

            // The server stand-in runs on this machine's clock.
            Assert.InRange(server, DateTime.UtcNow.AddSeconds(-5), DateTime.UtcNow.AddSeconds(1));
            Assert.InRange(Service<TimerService>.Instance.CurrentServerTime, server, server.AddSeconds(2));
        }
    }
}

using Xunit;

namespace Mirage.Tests
{
    public class LoginFlowTests
    {
        [Fact]
        public void NewGuestLogsInAndIsTakenToTheTutorialMatch()
        {
            GameSession.Login login = GameSession.LoggedIn();

            Assert.True(login.SignedIn);
            Assert.True(login.GuestChosen);
            Assert.True(login.Confirmed);
            Assert.True(login.MaintenanceAnnounced);
            Assert.True(login.InMatch);
            Assert.True(login.SplashClosed);
        }
    }
}

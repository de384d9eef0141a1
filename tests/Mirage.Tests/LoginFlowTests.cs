using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Pangaea.Client;
using Xunit;

namespace Mirage.Tests
{
    public class LoginFlowTests
    {
        private const string Windows = "Bootstrap/MirageWindowsManager/";

        [Fact]
        public void NewGuestLogsInAndIsTakenToTheTutorialMatch()
        {
            GameSession.Start();
            // The sign-in panel waits for a choice once the backend has signed the device in.
            Assert.True(GameSession.RunUntil(() => Service<IPangaeaClient>.Instance.User != null));

            Assert.True(GameSession.RunUntil(() => GameSession.Click(Windows + "SplashWindow/kongServiceLogin/guestbutton")));
            Assert.True(GameSession.RunUntil(() => GameSession.Click(Windows + "InfoPopupWindow/infoPopup/prefab(Clone)/button1/prefab(Clone)/button")));
            Assert.True(GameSession.RunUntil(() => GameSession.Find(Windows + "GameplayWindow") != null));
            Assert.Null(GameSession.Find(Windows + "SplashWindow"));
        }
    }
}

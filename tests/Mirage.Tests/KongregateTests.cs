using System;
using System.Linq;
using Kongregate;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Pangaea.Client;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Mirage.Tests
{
    /// <summary>Signing in and out with the Kongregate panel from the main menu, as the player does.</summary>
    public class KongregateTests
    {
        private static bool Guest => KongregateAPI.GetAPI().Services.IsGuest();

        /// <summary>Opens the panel with the main menu's button and waits until the client has signed in again as the panel left the player.</summary>
        private static void KongButton(Action whileSigningIn)
        {
            GameSession.MenuUsable();
            bool guest = Guest;
            Assert.True(GameSession.Click(GameSession.Windows + "MainMenuWindow/kongButton"));
            Assert.True(GameSession.RunUntil(() => Guest != guest && GameSession.Find(GameSession.Windows + "StatusWindow") != null));
            whileSigningIn();
            Assert.True(GameSession.RunUntil(() => GameSession.Find(GameSession.Windows + "StatusWindow") == null));
        }

        [Fact]
        public void KongUserLinkedElsewhereChoosesAnAccountAndSignsOutToAGuest()
        {
            GameSession.Ready();
            string own = Service<IPangaeaClient>.Instance.User.uid;
            Environment.SetEnvironmentVariable("MIRAGE_KONG_USER", "Ada");
            // The first sign-in links the Kongregate user to this account; another device then takes the link.
            KongButton(() => { });
            string other = GameSession.NewLinkedUser("kongregate", KongregateAPI.GetAPI().Services.GetUserId().ToString());
            KongButton(() => Assert.True(GameSession.ConfirmPopup()));

            // Signing in again offers both accounts; this device keeps its own.
            KongButton(() =>
            {
                AccountVisualizer[] rows = null;
                Assert.True(GameSession.RunUntil(() => (rows = GameSession.Find(GameSession.Windows + "AccountSelectionWindow")?.GetComponentsInChildren<AccountVisualizer>()) is { Length: 2 }));
                Assert.Equal(new[] { own, other }, rows.Select(row => row.Item.UserId));
                rows[0].GetComponentsInChildren<Button>().Single().OnPointerClick(new PointerEventData(EventSystem.current));
            });
            Assert.Equal(own, Service<IPangaeaClient>.Instance.User.uid);
            Assert.Equal("Ada", Service<UserDataService>.Instance.UserData.DisplayName);
        }
    }
}

/*
 * Checks each step of the first guest login that GameSession.LoggedIn records. From the usable
 * menu it then opens the campaign's chapter 1, waits until the first stage button can be pressed,
 * and backs out through both campaign windows.
 */
using UnityEngine.UI;
using Xunit;

namespace Mirage.Tests
{
    public class LoginFlowTests
    {
        /// <summary>
        /// The first stage button; "#0" picks the first of the siblings with that name, as
        /// GameSession.Find reads paths.
        /// </summary>
        private const string Stage = GameSession.Windows + "CampaignStageWindow/buttonLayoutGroup/CampaignButtonVisualizer(Clone)#0/button";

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
            // Right after the tutorial, the campaign's chapter 1 opens with its first stage to play.
            GameSession.MenuUsable();
            // Each click is retried inside RunUntil, because Click returns false until its button
            // shows and is interactable.
            Assert.True(GameSession.RunUntil(() => GameSession.Click(GameSession.Windows + "MainMenuWindow/campaignButton")));
            Assert.True(GameSession.RunUntil(() => GameSession.Click(GameSession.Windows + "CampaignGroupWindow/campaignGroup/chapter-1Group")));
            Assert.True(GameSession.RunUntil(() => GameSession.Find(Stage)?.GetComponent<Button>().IsInteractable() == true));
            Assert.True(GameSession.Click(GameSession.Windows + "CampaignStageWindow/backButton/prefab(Clone)/button"));
            Assert.True(GameSession.RunUntil(() => GameSession.Click(GameSession.Windows + "CampaignGroupWindow/backButton/prefab(Clone)/button")));
        }
    }
}

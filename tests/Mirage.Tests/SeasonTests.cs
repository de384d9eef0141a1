using Xunit;

namespace Mirage.Tests
{
    /// <summary>The season the server's config names, as the main menu's seasonal parts show it.</summary>
    public class SeasonTests
    {
        [Fact]
        public void SeedsSeasonDressesTheMainMenu()
        {
            GameSession.MenuUsable();
            const string menu = GameSession.Windows + "MainMenuWindow/";

            // The winter decoration is loaded and the standard one hidden.
            Assert.True(GameSession.RunUntil(() => GameSession.Find(menu + "seasonDecoration/WinterDecoration(Clone)") != null));
            Assert.Null(GameSession.Find(menu + "standardDecoration"));
        }
    }
}

using TMPro;
using Xunit;

namespace Mirage.Tests
{
    /// <summary>The options window's language choice, as the player makes it.</summary>
    public class LanguageTests
    {
        private const string Reward = GameSession.Windows + "MainMenuWindow/nextRankReward/rewardCollection/rewardTextField";

        private static string Shown(string path) => GameSession.Find(path)?.GetComponent<TMP_Text>().text;

        /// <summary>Picks the language in the options window's dropdown as the player's choice sets it.</summary>
        private static void Choose(string language)
        {
            TMP_Dropdown dropdown = null;
            Assert.True(GameSession.RunUntil(() => GameSession.Click(GameSession.Windows + "MainMenuWindow/settingsButton")
                && (dropdown = GameSession.Find(GameSession.Windows + "OptionsWindow/LocalizationDropdown/dropdown")?.GetComponent<TMP_Dropdown>()) != null));
            // The window runs a moment (its widgets start) before the player picks.
            GameSession.RunUntil(() => false, 0.5f);
            dropdown.value = dropdown.options.FindIndex(option => option.text == language);
            Assert.True(GameSession.Click(GameSession.Windows + "OptionsWindow/closeButton"));
        }

        [Fact]
        public void LanguageDropdownSwitchesTheMenuTexts()
        {
            GameSession.MenuUsable();
            string english = Shown(Reward);

            Choose("Français");
            Assert.True(GameSession.RunUntil(() => Shown(Reward) != english));
            string french = Shown(Reward);
            // Back to the first language: the dropdown shows the current one, so another pick is a change.
            Choose("English");
            Assert.True(GameSession.RunUntil(() => Shown(Reward) == english));

            Assert.Matches("^[0-9]+ (Or|Gemmes|Jokers|Paquet rare)$", french);
        }

        [Fact]
        public void RankRewardsShowTheTimeLeftToTheRankReset()
        {
            GameSession.MenuUsable();
            Assert.True(GameSession.Click(GameSession.Windows + "MainMenuWindow/rankedRewardsButton"));
            string timer = GameSession.Windows + "RankRewardsPopupWindow/timerDisplay/timerText";

            Assert.True(GameSession.RunUntil(() => Shown(timer) is { Length: > 0 }));
            Assert.Matches("^[0-9]+ (days|hours|minutes)$", Shown(timer));
            Assert.True(GameSession.Click(GameSession.Windows + "RankRewardsPopupWindow/backButton"));
        }
    }
}

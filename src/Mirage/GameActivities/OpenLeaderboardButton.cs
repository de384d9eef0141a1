/*
 * Button that asks the game activities provider, found through a service reference, to show its
 * leaderboard view when clicked.
 */
using Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.GameActivities
{
    public sealed class OpenLeaderboardButton : GameActivitiesButtonBase
    {
        private readonly ServiceReference<IGameActivitiesProvider> gameActivitiesProvider = new ServiceReference<IGameActivitiesProvider>();

        protected override void OnClick()
        {
            gameActivitiesProvider.Reference.ShowLeaderboard();
        }
    }
}

/*
 * Counts ranked wins. After Initialize, each start of the win-game transition adds one to the
 * achievement's value, but only when the current game type is Ranked.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.StateMachine.Game;

namespace Pelsara.Mirage.GameActivities
{
    public class WinXRankedGamesAchievement : CountableAchievement
    {
        private static readonly ServiceReference<GameStateMachine> gameStateMachine = new ServiceReference<GameStateMachine>();
        private static readonly ServiceReference<GameDataService> gameDataService = new ServiceReference<GameDataService>();
        public override void Initialize()
        {
            base.Initialize();

            gameStateMachine.Reference.GetTransition<WinGameTransition>().OnStartTransitionEvent += OnWinGame;
        }

        /// <summary>
        /// Removes the handler added in Initialize, so the transition no longer calls into this
        /// instance.
        /// </summary>
        private void OnDestroy()
        {
            gameStateMachine.Reference.GetTransition<WinGameTransition>().OnStartTransitionEvent -= OnWinGame;
        }

        private void OnWinGame()
        {
            // Wins in any other game type leave the count unchanged.
            if (gameDataService.Reference.GameType != GameType.Ranked)
            {
                return;
            }

            IncreaseValue(1);
        }
    }
}

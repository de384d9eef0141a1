/*
 * Defines the game's state graph. Startup leads to the menu and the menu leads to gameplay.
 * Gameplay ends in game over by a win or a loss, and a reset returns gameplay or game over to the
 * menu. The machine starts in StartUpGameState.
 */
using System;

namespace Pelsara.Mirage.StateMachine.Game
{
	public class GameStateMachine : StateMachine<GameState, GameTransition>
	{
        private Type initialState = typeof(StartUpGameState);

		public GameStateMachine()
		{
			CreateTransition<StartUpGameState, StartUpTransition, MenuGameState>();
			CreateTransition<MenuGameState, StartGameTransition, GameplayState>();

			CreateTransition<GameplayState, WinGameTransition, GameOverGameState>();
			CreateTransition<GameplayState, LoseGameTransition, GameOverGameState>();
			CreateTransition<GameplayState, ResetGameTransition, MenuGameState>();
			CreateTransition<GameOverGameState, ResetGameTransition, MenuGameState>();
		}

        protected override Type InitialState
        {
            get { return this.initialState; }
        }
	}
}

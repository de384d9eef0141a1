/*
 * Game state reached after a win or a loss, and left by a reset.
 */
namespace Pelsara.Mirage.StateMachine.Game
{
	public class GameOverGameState : GameState
	{
	}
}

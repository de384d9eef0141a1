/*
 * Initial state of the game state machine, which is left for the menu.
 */
namespace Pelsara.Mirage.StateMachine.Game
{
	public class StartUpGameState : GameState
	{
	}
}

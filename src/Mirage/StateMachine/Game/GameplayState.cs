/*
 * Game state during a match, entered from the menu.
 */
namespace Pelsara.Mirage.StateMachine.Game
{
	public class GameplayState : GameState
	{
	}
}

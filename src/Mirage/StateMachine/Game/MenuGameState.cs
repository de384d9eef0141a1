/*
 * Menu state, reached after startup or after a reset.
 */
namespace Pelsara.Mirage.StateMachine.Game
{
	public class MenuGameState : GameState
	{
	}
}

/*
 * Transition from the menu into gameplay.
 */
namespace Pelsara.Mirage.StateMachine.Game
{
	public class StartGameTransition : GameTransition
	{

	}
}

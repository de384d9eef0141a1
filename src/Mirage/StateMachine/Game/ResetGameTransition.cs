/*
 * Transition back to the menu from gameplay or from game over.
 */
namespace Pelsara.Mirage.StateMachine.Game
{
	public class ResetGameTransition : GameTransition
	{
	}
}

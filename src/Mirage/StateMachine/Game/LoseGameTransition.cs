/*
 * One of the two transitions from gameplay to game over.
 */
namespace Pelsara.Mirage.StateMachine.Game
{
	public class LoseGameTransition : GameTransition
	{
	}
}

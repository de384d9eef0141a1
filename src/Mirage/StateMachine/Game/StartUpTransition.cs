/*
 * Transition from startup to menu; GameSceneActivationCheck waits for its end event.
 */
namespace Pelsara.Mirage.StateMachine.Game
{
	public class StartUpTransition : GameTransition
	{
	}
}

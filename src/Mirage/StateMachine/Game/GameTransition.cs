/*
 * Base type for the transitions between game states.
 */
using UnityEngine;

namespace Pelsara.Mirage.StateMachine.Game
{
    public class GameTransition : Transition
    {
    }
}

/*
 * Base type for all states of the game state machine.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Multiplayer;
using UnityEngine;

namespace Pelsara.Mirage.StateMachine.Game
{
    public class GameState : State
    {
    }
}

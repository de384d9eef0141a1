/*
 * Drives a GameStateMachine directly through its transitions. One test runs a full cycle, from
 * start-up through a match and back to the menu. The other shows that a transition the current
 * state does not allow throws and leaves the state unchanged.
 */
using System;
using Pelsara.Mirage.StateMachine.Game;
using Xunit;

namespace Mirage.Tests
{
    public class GameStateMachineTests
    {
        [Fact]
        public void GameRunsFromStartUpThroughAMatchBackToTheMenu()
        {
            var machine = new GameStateMachine();
            Assert.IsType<StartUpGameState>(machine.CurrentState);
            bool ended = false;
            // The start-up transition's end event sets this flag, so the test can show that the
            // event fired.
            machine.GetTransition<StartUpTransition>().OnEndTransitionEvent += () => ended = true;

            machine.DoTransition<StartUpTransition>();
            machine.DoTransition<StartGameTransition>();
            machine.DoTransition<WinGameTransition>();
            machine.DoTransition<ResetGameTransition>();

            Assert.True(ended);
            Assert.IsType<MenuGameState>(machine.CurrentState);
            Assert.True(machine.GetState<MenuGameState>().IsCurrentState);
            Assert.False(machine.GetState<GameOverGameState>().IsCurrentState);
        }

        [Fact]
        public void TransitionNotAllowedFromTheCurrentStateLeavesItUnchanged()
        {
            var machine = new GameStateMachine();
            machine.DoTransition<StartUpTransition>();

            // Start-up leaves the machine at the menu, as the next assert shows, and a win is not
            // allowed from there.
            Assert.Throws<InvalidOperationException>(() => machine.DoTransition<WinGameTransition>());
            Assert.IsType<MenuGameState>(machine.CurrentState);
        }
    }
}

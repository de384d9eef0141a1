/*
 * Base for state machine states, exposing enter and exit events plus overridable hooks. Enter and
 * Exit raise the event first and then call the hook, so listeners run before subclass logic.
 */
using System;

namespace Pelsara.Mirage.StateMachine
{
    public abstract class State
    {
        public event Action OnEnterEvent;
        public event Action OnExitEvent;

        /// <summary>
        /// The setter is internal, so only code in this assembly can mark a state as current.
        /// </summary>
        public bool IsCurrentState { get; internal set; }

        public void Enter()
        {
            DispatchOnEnterEvent();
            EnterState();
        }

        protected virtual void EnterState() { }

        public void Exit()
        {
            DispatchOnExitEvent();
            ExitState();
        }

        protected virtual void ExitState() { }

        protected void DispatchOnEnterEvent()
        {
            if (OnEnterEvent != null)
                OnEnterEvent();
        }

        protected void DispatchOnExitEvent()
        {
            if (OnExitEvent != null)
                OnExitEvent();
        }
    }
}

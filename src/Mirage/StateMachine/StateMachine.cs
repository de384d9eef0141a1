/*
 * Runs a generic finite state machine whose states and transitions are single shared objects found
 * by reflection. The constructor creates one object per concrete subtype of TState and TTransition
 * in the assembly that defines this class, then enters InitialState. Subclasses register edges
 * with CreateTransition, keyed by origin state and transition, and DoTransition follows them,
 * updating CurrentState and each state's IsCurrentState flag.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Pelsara.Mirage.StateMachine
{
    public abstract class StateMachine<TState, TTransition>
        where TState : State, new()
        where TTransition : Transition, new()
    {
        // STATE MACHINE

        private const string INVALID_TRANSITION = "Cannot do transition '{0}' from current state '{1}'";

        /// <summary>
        /// Keyed by exact runtime type, so a lookup by a base type throws KeyNotFoundException.
        /// </summary>
        private Dictionary<Type, TState> stateObjects = new Dictionary<Type, TState>();
        private Dictionary<Type, TTransition> transitionObjects = new Dictionary<Type, TTransition>();
    
        private Dictionary<TState, Dictionary<TTransition, TState>> transitions; // Possible transitions for each state. Maps transition -> new state
        private TState currentState; // Current state of this state machine
        private TState previousState; // Store previous state

        /// <summary>
        /// Read during the base constructor, before the subclass constructor body runs, so the
        /// override must not rely on fields that body sets.
        /// </summary>
        protected abstract Type InitialState { get; } // State to set to at initialization
    
        public StateMachine()
        {
            CreateStates();
            CreateTransitions();

            transitions = new Dictionary<TState, Dictionary<TTransition, TState>>();
            SetInitialState();
        }
    
        public TState CurrentState { get { return currentState; } }

        // Instantiate and add all states and transitions defined in subclass
        void CreateStates()
        {
            // https://msdn.microsoft.com/en-us/library/system.type.isassignablefrom(v=vs.110).aspx
            Assembly assembly = Assembly.GetAssembly(typeof(StateMachine<TState, TTransition>));
            Type[] types = assembly.GetTypes(); 

            for (int i = 0; i < types.Length; i++)
            {
                // Every type assignable to TState except TState itself is created with
                // Activator.CreateInstance, which throws for abstract types or for types without a
                // public parameterless constructor.
                if (typeof(TState).IsAssignableFrom(types[i]))
                {
                    if (typeof(TState) != types[i])
                    {
                        object stateObject = Activator.CreateInstance(types[i]);
                        TState state = stateObject as TState;

                        stateObjects.Add(types[i], state);
                    }
                }
            }
        }

        void CreateTransitions()
        {
            // https://msdn.microsoft.com/en-us/library/system.type.isassignablefrom(v=vs.110).aspx
            Assembly assembly = Assembly.GetAssembly(typeof(StateMachine<TState, TTransition>));
            Type[] types = assembly.GetTypes(); 

            for (int i = 0; i < types.Length; i++)
            {
                if (typeof(TTransition).IsAssignableFrom(types[i]))
                {
                    if (typeof(TTransition) != types[i])
                    {
                        object transitionObject = Activator.CreateInstance(types[i]);
                        TTransition transition = transitionObject as TTransition;

                        transitionObjects.Add(types[i], transition);
                    }
                }
            }            
        }

        // Reset state machine
        public void Reset()
        {
            // The current state exits even when it already is the initial state, which is then
            // entered again.
            currentState.Exit();
            currentState.IsCurrentState = false;
            SetInitialState();
        }

        /// <summary>
        /// Previous and current are the same object after a reset; Reset exits the old current state
        /// first.
        /// </summary>
        void SetInitialState()
        {
            TState state = GetState<TState>(InitialState);
            previousState = state;
            currentState = state;
            // Enter runs while IsCurrentState is still false.
            currentState.Enter();
            currentState.IsCurrentState = true;
        }
        
        public T GetState<T>() where T : TState
        {
            Type type = typeof(T);
            return GetState<T>(type);
        }

        T GetState<T>(Type stateType) where T : TState
        {
            TState state = stateObjects[stateType];
            // A registered state that is not assignable to T yields null from the as cast.
            return state as T;
        }

        public T GetTransition<T>() where T : TTransition
        {
            TTransition transition = transitionObjects[typeof(T)];
            return transition as T;
        }

        protected void CreateTransition<T, U, V>() where T : TState where U : TTransition where V : TState
        {
            T originState = GetState<T>();
            U transition = GetTransition<U>();
            V resultState = GetState<V>();

            if (!transitions.ContainsKey(originState))
            {
                transitions.Add(originState, new Dictionary<TTransition, TState>());
            }

            Dictionary<TTransition, TState> filteredTransitions = transitions[originState];
            // Adding the same transition twice from one origin throws ArgumentException. Different
            // origins may share a transition, since each transition type has one instance.
            filteredTransitions.Add(transition, resultState);
        }

        public virtual void DoTransition<T>() where T : TTransition
        {
            T transition = GetTransition<T>();
            // If no edge was ever registered from the current state, this lookup throws
            // KeyNotFoundException, not the InvalidOperationException below.
            Dictionary<TTransition, TState> filteredTransitions = transitions[currentState];

            if (!filteredTransitions.ContainsKey(transition))
            {
                throw new InvalidOperationException(string.Format(INVALID_TRANSITION, typeof(T), currentState));
            }

            // Start-transition handlers run while CurrentState still returns the old state.
            // End-transition handlers run after the switch but before the new state's Enter.
            currentState.Exit();
            previousState = currentState;
            transition.FireInOldState();
            currentState = filteredTransitions[transition];
            transition.FireInNewState();
            currentState.Enter();

            // Flags change last. On a self-transition, previous and current are one object, so the
            // second assignment leaves it true.
            previousState.IsCurrentState = false;
            currentState.IsCurrentState = true;
        }
    }   
    
    /// <summary>
    /// Null checks make firing with no subscribers do nothing, and the protected dispatchers let
    /// subclasses raise the same events.
    /// </summary>
    public abstract class Transition
    {
        public event Action OnStartTransitionEvent;
        
        public event Action OnEndTransitionEvent;

        public void FireInOldState()
        {
            DispatchOnFireInOldStateEvent();
        }

        protected void DispatchOnFireInOldStateEvent()
        {
            if (OnStartTransitionEvent != null)
            {
                OnStartTransitionEvent();
            }
        }

        public void FireInNewState()
        {
            DispatchOnFireInNewStateEvent();
        }

        protected void DispatchOnFireInNewStateEvent()
        {
            if (OnEndTransitionEvent != null)
            {
                OnEndTransitionEvent();
            }
        }
    }    
}

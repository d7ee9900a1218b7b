using System.Collections.Generic;

namespace Follower
{
    /// <summary>
    /// Holds states keyed by StateID. The first state added is the initial state, and the current
    /// state changes only through PerformTransition.
    /// </summary>
    public class FSMSystem
    {
        public StateID PreviousStateID => previousStateID;
        public FSMState PreviousState => previousState;
        public StateID CurrentStateID => currentStateID;
        public FSMState CurrentState => currentState;

        private List<FSMState> states;

        // The main state variables: the previous and the current state, each with its id
        // They cannot be changed by the player manually, must react to the 
        // world and the Reason and Act methods
        private StateID previousStateID;
        private FSMState previousState;
        private StateID currentStateID;
        private FSMState currentState;

        public FSMSystem()
        {
            states = new List<FSMState>();
        }

        /// <summary>
        /// This method add new FSMState in the State pool
        /// </summary>
        /// <param name="s">FSMState to be added</param>
        public void AddState(FSMState s)
        {
            // First State inserted is also the Initial state,
            //   the state the machine is in when the simulation begins
            if (states.Count == 0)
            {
                states.Add(s);
                currentState = s;
                currentStateID = s.ID;
                return;
            }

            // Add the state to the List if it's not inside it
            foreach (FSMState state in states)
            {
                // A duplicate ID is ignored silently, so the first state registered with that ID
                // is kept.
                if (state.ID == s.ID)
                {
                    // Do not add the state
                    return;
                }
            }

            // If no state in the current list matches the id of the passed state, then add it
            states.Add(s);
        }

        /// <summary>
        /// This method deletes a state from the FSM List if it exists.
        /// </summary>
        /// <param name="id"></param>
        public void DeleteState(StateID id)
        {
            // Check for NullState before deleting
            if (id == StateID.NullStateID)
            {
                // NullStateID is never deleted.
                return;
            }

            // Search the List and delete the state if it's inside it
            foreach (FSMState state in states)
            {
                if (state.ID == id)
                {
                    // Removing inside the foreach works only because the method returns at once.
                    // Continuing the loop after Remove would throw InvalidOperationException. The
                    // current state is not touched here.
                    states.Remove(state);
                    return;
                }
            }
        }

        /// <summary>
        /// This method tries to change the state the FSM is in based on
        /// the current state and the transition passed. If current state
        /// doesn't have a target state for the transition passed, 
        /// nothing changes.
        /// </summary>
        /// <param name="trans">Transition to be performed with the current state</param>
        public void PerformTransition(Transition trans)
        {
            // Check for NullTransition before changing the current state
            if (trans == Transition.NullTransition)
            {
                return;
            }

            // Check if the currentState has the transition passed as argument
            StateID id = currentState.GetOutputState(trans);
            // If the current state has no target for this transition, nothing changes, including
            // the previous state.
            if (id == StateID.NullStateID)
            {
                return;
            }

            // Update the currentStateID and currentState		
            previousStateID = currentStateID;
            currentStateID = id;
            foreach (FSMState state in states)
            {
                if (state.ID == currentStateID)
                {
                    // Do the post processing of the state before setting the new one
                    currentState.DoBeforeLeaving();

                    previousState = currentState;
                    currentState = state;

                    // Reset the state to its desired condition before it can reason or act
                    currentState.DoBeforeEntering();
                    break;
                }
            }
        }
    }
}

using System.Collections.Generic;

namespace Follower
{
    public abstract class FSMState
    {
        public StateID ID { get { return stateID; } }
        protected StateID stateID;
        public abstract void Reason(NPC npc);
        public abstract void Act(NPC npc);

        protected Dictionary<Transition, StateID> map = new Dictionary<Transition, StateID>();

        public void AddTransition(Transition trans, StateID id)
        {
            if (trans == Transition.NullTransition)
            {
                return;
            }

            if (id == StateID.NullStateID)
            {
                return;
            }

            if (map.ContainsKey(trans))
            {
                return;
            }

            map.Add(trans, id);
        }

        public void DeleteTransition(Transition trans)
        {
            if (trans == Transition.NullTransition)
            {
                return;
            }

            if (map.ContainsKey(trans))
            {
                map.Remove(trans);
                return;
            }
        }

        public StateID GetOutputState(Transition trans)
        {
            if (map.ContainsKey(trans))
            {
                return map[trans];
            }
            return StateID.NullStateID;
        }

        /// <summary>
        /// This method is used to set up the State condition before entering it.
        /// It is called automatically by the FSMSystem class before assigning it
        /// to the current state.
        /// </summary>
        public virtual void DoBeforeEntering() { }

        /// <summary>
        /// This method is used to make anything necessary, as reseting variables
        /// before the FSMSystem changes to another one. It is called automatically
        /// by the FSMSystem before changing to a new state.
        /// </summary>
        public virtual void DoBeforeLeaving() { }
    }
}

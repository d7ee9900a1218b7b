/*
 * Runs queued actions one at a time, driven by repeated Update calls. The first Update that sees a
 * new head runs its start, later calls run update until completed returns true, and then the head
 * is dropped. Each action therefore spans at least two Update calls. completed is called without a
 * null check, so every action needs one.
 */
using System;
using System.Collections.Generic;

namespace Five
{
    public sealed class ActionQueue
    {
        public class Action
        {
            public System.Action start;
            public System.Action update;
            public Func<bool> completed;
        }

        private List<Action> actions;
        private Action currentAction;

        public ActionQueue()
        {
            actions = new List<Action>();
        }

        public bool IsEmpty => actions.Count == 0;

        public void Update()
        {
            if (actions.Count > 0)
            {
                if (currentAction != actions[0])
                {
                    currentAction = actions[0];
                    if (currentAction.start != null)
                    {
                        currentAction.start();
                    }
                } 
                else if (currentAction.completed())
                {
                    actions.RemoveAt(0);
                    currentAction = null;
                }
                else if (currentAction.update != null)
                {
                    currentAction.update();
                }
            }
        }

        public void Enqueue(Action action)
        {
            actions.Add(action);
        }

        /// <summary>
        /// Inserting at index 0 while an action runs makes the new one the head, so the next Update
        /// starts it and leaves the old action queued behind it.
        /// </summary>
        public void Insert(int index, Action action)
        {
            actions.Insert(index, action);
        }
        
        public void Clear()
        {
            actions.Clear();
            currentAction = null;
        }
    }
}

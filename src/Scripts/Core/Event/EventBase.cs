/*
 * Base component giving a scene object an event id and a protected active flag.
 */
using UnityEngine;

namespace Follower
{
    public class EventBase : MonoBehaviour
    {
        // id of event
        public string eventId;

        protected bool isActive;
    }
}

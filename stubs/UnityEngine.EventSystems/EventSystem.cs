// Stand-in for Unity's EventSystem: no input processing here, it only keeps `current` (the first one enabled, or whatever the start program sets).
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        private void OnEnable()
        {
            if (current == null) current = this;
        }

        private void OnDisable()
        {
            // This leaves current null, while Unity falls back to another enabled EventSystem.
            if (ReferenceEquals(current, this)) current = null;
        }
    }
}

// Stand-in for Unity's UIBehaviour: the MonoBehaviour base of the UI components; here it only answers IsActive() and has
// the (empty) Awake that its subclasses override and call.
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}

// Stand-in for Unity's UIBehaviour: the MonoBehaviour base of the UI components; here it only answers IsActive().
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}

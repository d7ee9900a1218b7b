using UnityEngine;

namespace Five
{
    // A persistent service: the first one to wake is kept across scene loads, later copies are destroyed.
    // Instance is null until it wakes and again once it is destroyed.
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get { return instance == null ? null : instance; }
        }

        protected virtual void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }

            instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
    }
}

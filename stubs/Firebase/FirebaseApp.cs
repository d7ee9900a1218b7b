// Stand-in for the Firebase Unity SDK (Firebase): the dependency check answers at once with Available.
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableMissing, UnavailableOther }

    public sealed class FirebaseApp
    {
        public static Task<DependencyStatus> CheckDependenciesAsync()
        {
            Debug.Log("Firebase: initialised");
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

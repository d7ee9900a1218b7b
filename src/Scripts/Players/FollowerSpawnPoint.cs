/*
 * Gives a spawn point a percentage, either the inspector value or one derived from the transform
 * scale.
 */
using UnityEngine;

namespace Follower
{
    public class FollowerSpawnpoint : MonoBehaviour
    {
        public bool customPercentage;
        public int percentage;

        public GameObject go;

        public int FinalPercentage
        {
            get
            {
                if (customPercentage)
                    return percentage;

                // Floored product of x and z scale: 3.5 by 2 gives 7.
                return Mathf.FloorToInt(transform.localScale.x * transform.localScale.z);
            }
        }
    }
}

using UnityEngine;

namespace Follower
{
    public class PlayerSpawnpoint : MonoBehaviour
    {       
        public float radius;
        public GameObject go;
        public float LocalScaleRadius
        {
            get
            {
                return transform.localScale.x;
            }
        }
        //kalo sphere scalenya berarti radius * 2
        //kalo circle scalenya berarti radius * 2 (karena dari mesh)
        //kalo radius berarti scalenya * 2 dibagi 2 ==> scale / 2
        //kalo diameter berarti scalenya dibagi 2 ==> scale / 2 

        public float ConvertedRadius
        {
            get
            {
                return transform.localScale.x / 2;
            }
        }
    }
}

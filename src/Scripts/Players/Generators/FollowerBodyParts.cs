/*
 * Records which hair and clothing a follower wears, pairing each id with its GameObject. Both stay
 * null until set. The public getters are read-only, so the values change only through the setters,
 * which always update the id and the object together.
 */
using UnityEngine;

namespace Follower
{
    public class FollowerBodyParts : MonoBehaviour
    {
        public GameObject HairGameObject => hairGameObject;
        public GameObject ClotheGameObject => clotheGameObject;
        public string HairId => hairId;
        public string ClotheId => clotheId;
        
        private GameObject hairGameObject;
        private GameObject clotheGameObject;
        private string hairId;
        private string clotheId;

        public void SetHair(string id, GameObject hair)
        {
            this.hairId = id;
            this.hairGameObject = hair;
        }

        public void SetClothe(string id, GameObject clothe)
        {
            this.clotheId = id;
            this.clotheGameObject = clothe;
        }
    }
}

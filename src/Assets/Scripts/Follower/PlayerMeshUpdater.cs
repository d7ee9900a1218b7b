/*
 * Swaps the player's hair and clothes models. Each call destroys the current pair, then loads two
 * prefabs from Resources whose names are derived from one id, and attaches them under this object
 * with zero offset, unit scale and this object's layer.
 */
using Five;
using UnityEngine;

namespace Follower
{
    public class PlayerMeshUpdater : MonoBehaviour
    {
        GameObject head;
        GameObject body;
        // Start is called before the first frame update
        void Start()
        {

        }

        public void UpdateMesh(string id)
        {
            // Clearing the field right after Destroy keeps a repeated call from destroying the
            // same object twice.
            if (head != null)
            {
                Destroy(head);
                head = null;
            }

            if (body != null)
            {
                Destroy(body);
                body = null;
            }

            // Every "cosmetic" in the id is replaced, so "cosmetic_3" gives "hair_3" and
            // "clothes_3".
            string hairId = id.Replace("cosmetic", "hair");
            string clothesId = id.Replace("cosmetic", "clothes");

            head = Instantiate(Resources.Load<GameObject>("Hairs/Player/" + hairId));
            body = Instantiate(Resources.Load<GameObject>("Clothes/Player/" + clothesId));

            // SetParent keeps world placement by default, so the local position and scale are
            // reset below.
            head.transform.SetParent(transform);
            body.transform.SetParent(transform);

            head.transform.localPosition = Vector3.zero;
            body.transform.localPosition = Vector3.zero;

            head.transform.localScale = Vector3.one;
            body.transform.localScale = Vector3.one;

            head.gameObject.SetLayerRecursively(gameObject.layer);
            body.gameObject.SetLayerRecursively(gameObject.layer);
        }
    }
}

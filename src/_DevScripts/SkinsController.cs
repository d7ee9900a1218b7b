/*
 * Builds a skin-picking screen with one item per head skin and per body skin, each under its own
 * panel. Any item's click runs ResetStates, which re-initialises every item in both lists. Update
 * starts a rotation flag when a left click hits a RenderTexture-layer collider and clears it on
 * release. Back shows the menu interface before stepping the additive scene manager back.
 */
using System.Collections.Generic;
using System.Linq;
using Five;
using UnityEngine;
using UnityEngine.UI;

namespace Follower
{
    public class SkinsController : SceneSingleton<SkinsController>
    {
        public RectTransform panelHead;
        public GameObject headPrefab;

        public RectTransform panelBody;
        public GameObject bodyPrefab;

        private List<SkinsHeadItem> headItems;
        private List<SkinsBodyItem> bodyItems;
        public GameObject playerMesh;

        private bool isRotating;
        private Vector3 startingMousePos;

        private void Start()
        {
            // Descending id puts the highest id first, since each instantiated item is appended
            // after the previous one.
            var allHeadData = Skins.allHead.OrderByDescending(x => x.id).ToArray();
            var allBodyData = Skins.allBody.OrderByDescending(x => x.id).ToArray();

            headItems = new List<SkinsHeadItem>();
            bodyItems = new List<SkinsBodyItem>();

            for (var i = 0; i < allHeadData.Length; i++)
            {
                var data = allHeadData[i];
                var skinsItem = Instantiate(headPrefab, panelHead).GetComponent<SkinsHeadItem>();
                skinsItem.Init(data.id);
                // Activating the copy makes it visible even if the prefab itself is inactive.
                skinsItem.gameObject.SetActive(true);
                // All items share this listener, so one click refreshes both panels together.
                skinsItem.onClick.AddListener(ResetStates);
                headItems.Add(skinsItem);
            }

            for (var i = 0; i < allBodyData.Length; i++)
            {
                var data = allBodyData[i];
                var skinsItem = Instantiate(bodyPrefab, panelBody).GetComponent<SkinsBodyItem>();
                skinsItem.Init(data.id);
                skinsItem.gameObject.SetActive(true);
                skinsItem.onClick.AddListener(ResetStates);
                bodyItems.Add(skinsItem);
            }
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                // The screen mouse position is the ray origin, and with a zero direction only
                // colliders containing that point are hit.
                var hit = Physics2D.Raycast(Input.mousePosition, Vector2.zero, 10, LayerMask.GetMask("RenderTexture"));
                if (hit.collider != null)
                {
                    isRotating = true;
                    // This stores the hit object's position, not the cursor's.
                    startingMousePos = hit.transform.position;
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                if (isRotating)
                {
                    isRotating = false;
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Resources.UnloadUnusedAssets();
        }

        public void ResetStates()
        {
            for (var i = 0; i < headItems.Count; i++)
            {
                // Init runs again with each item's own id.
                headItems[i].Init(headItems[i].id);
            }

            for (var i = 0; i < bodyItems.Count; i++)
            {
                bodyItems[i].Init(bodyItems[i].id);
            }
        }

        public void Back()
        {
            // The menu is shown first, then the additive scene manager steps back.
            MenuController.Instance.ShowUserInterface();
            Five.AdditiveSceneManager.Instance.Back();
        }

        #region HELPER_VARIABLES

        public enum State
        {
            Locked = 0, Unlocked, Equipped
        }

        #endregion
    }
}

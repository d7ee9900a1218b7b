/*
 * Sizes an orthographic camera so the viewSize rectangle stays fully visible at any screen aspect.
 * It reapplies on enable, on inspector edits and on each gizmo draw, so it also runs in the
 * editor, where it outlines the rectangle in green.
 */
using UnityEngine;

namespace Albeza
{
    /// <summary>
    /// Camera extensions that contains view resolution
    /// </summary>
    [ExecuteInEditMode]
    public class CameraEx : Five.Singleton<CameraEx>
    {
        Camera targetCamera;
        public Vector2 viewSize = new Vector2(10, 10);

        public Camera Camera
        {
            get { return targetCamera; }
        }

        protected override void Awake()
        {
            // Under ExecuteInEditMode, Awake also runs in the editor, and the base Awake is called
            // only in play mode.
            if (Application.isPlaying)
            {
                base.Awake();
            }
        }

        private void OnEnable()
        {
            Apply();
        }

        private void OnValidate()
        {
            Apply();
        }

        /// <summary>
        /// Redraw view to Gizmos
        /// </summary>
        void OnDrawGizmos()
        {
            Apply();

            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(transform.position, new Vector3(viewSize.x, viewSize.y, 0.1f));
        }

        public void Apply()
        {
            if (gameObject.scene.rootCount == 0)
            {
                return;
            }

            if (targetCamera == null)
            {
                targetCamera = GetComponent<Camera>();
            }

            if (targetCamera == null)
            {
                return;
            }

            float screenAspect = targetCamera.aspect;
            float targetAspect = viewSize.x / viewSize.y;

            // On a narrower screen the code fits the width, with size equal to viewSize.x / (2 *
            // aspect). For example, a 10x10 view at aspect 0.5 gives 10.
            if (screenAspect < targetAspect)
            {
                targetCamera.orthographicSize = viewSize.y * targetAspect * (1 / targetCamera.aspect) * 0.5f;
            }
            else
            {
                // Otherwise the aspect terms cancel to viewSize.y / 2, so the full height shows.
                targetCamera.orthographicSize = viewSize.y * screenAspect * (1 / targetCamera.aspect) * 0.5f;
            }
        }
    }
}

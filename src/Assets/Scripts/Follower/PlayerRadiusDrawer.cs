/*
 * Draws a circle of the set radius around this object's position plus offset with its
 * LineRenderer, and scales a child sprite to radius times radiusToSpriteRatio. It does this once
 * at Start, and again every frame only while updateRadius is set.
 */
using UnityEngine;

namespace Follower
{
    [RequireComponent(typeof(LineRenderer))]
    public class PlayerRadiusDrawer : MonoBehaviour
    {
        public Vector3 offset;
        public float radius;
        public float radiusToSpriteRatio;
        public float width;
        public bool updateRadius;

        LineRenderer lineRenderer;
        SpriteRenderer radiusSpriteRenderer;
        // Start is called before the first frame update
        void Start()
        {
            lineRenderer = GetComponent<LineRenderer>();
            radiusSpriteRenderer = GetComponentInChildren<SpriteRenderer>();

            DrawRadius();
            radiusSpriteRenderer.transform.localScale = Vector3.one * radius * radiusToSpriteRatio;
        }

        // Update is called once per frame
        void Update()
        {
            if (!updateRadius)
                return;
            DrawRadius();
            radiusSpriteRenderer.transform.localScale = Vector3.one * radius * radiusToSpriteRatio;
        }

        /// <summary>
        /// May run before Start, so it fetches the components itself. Line color and width are set
        /// here, and the sprite takes the opacity color; both colors come from Cosmetics by id.
        /// </summary>
        public void UpdateColor(string id)
        {
            if (lineRenderer == null)
                lineRenderer = GetComponent<LineRenderer>();
            if (radiusSpriteRenderer == null)
                radiusSpriteRenderer = GetComponentInChildren<SpriteRenderer>();

            var color = Cosmetics.GetCircleColor(id);
            var opacityColor = Cosmetics.GetCircleOpacityColor(id);

            lineRenderer.startColor = color;
            lineRenderer.endColor = color;
            lineRenderer.startWidth = width;
            lineRenderer.endWidth = width;

            radiusSpriteRenderer.color = opacityColor;
        }

        /// <summary>
        /// Uses the same 63-point layout as the player's circle: 62 steps of 0.1 radians each write
        /// the previous point, and the last index repeats the first to close the outline at height
        /// 0.09.
        /// </summary>
        void DrawRadius()
        {
            float theta = 0f;
            float x = radius * Mathf.Cos(theta);
            float y = radius * Mathf.Sin(theta);
            Vector3 pos = transform.position + offset + new Vector3(x, 0.09f, y);
            Vector3 newPos = pos;
            Vector3 lastPos = pos;
            lineRenderer.positionCount = 63;
            int counter = 0;
            for (theta = 0.1f; theta < Mathf.PI * 2; theta += 0.1f)
            {
                x = radius * Mathf.Cos(theta);
                y = radius * Mathf.Sin(theta);
                newPos = transform.position + offset + new Vector3(x, 0.09f, y);
                lineRenderer.SetPosition(counter, lastPos);
                lastPos = newPos;
                counter += 1;
            }
            lineRenderer.SetPosition(counter, pos);
        }
    }
}

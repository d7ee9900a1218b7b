/*
 * Shifts the UVs of the child mesh named skin_1 onto one cell of a face atlas made of 256-pixel
 * squares, picked by the index that Cosmetics returns for a face id.
 */
using UnityEngine;

namespace Follower
{
    public class PlayerFaceUpdater : MonoBehaviour
    {
        MeshFilter meshFilter;
        MeshRenderer meshRenderer;

        float sizePerFace = 256;

        Vector2[] originalUVs;

        void Awake()
        {
            meshRenderer = transform.Find("skin_1").GetComponent<MeshRenderer>();
            meshFilter = transform.Find("skin_1").GetComponent<MeshFilter>();
        }

        /// <summary>
        /// With a 1024-pixel-wide texture there are 4 cells per row, each 0.25 of the width, so
        /// index 5 maps to column 1 and row 1. The first call saves the original UVs, and every
        /// later call maps from those, so switching faces never compounds offsets.
        /// </summary>
        public void UpdateFace(string id)
        {
            if (meshRenderer == null)
            {
                return;
            }

            if (meshFilter == null)
            {
                return;
            }

            int faceIndex = Cosmetics.GetFaceIndex(id);

            Mesh mesh = meshFilter.mesh;

            Vector2[] uv = mesh.uv;

            Texture tex = meshRenderer.sharedMaterial.GetTexture("_MainTex");

            float facesPerRow = (tex.width / sizePerFace);

            float ratioSizeW = sizePerFace / tex.width;
            float ratioSizeH = sizePerFace / tex.height;

            float col = (faceIndex) % facesPerRow;
            float row = Mathf.Floor((faceIndex) / facesPerRow);

            if (originalUVs == null)
            {
                originalUVs = new Vector2[uv.Length];
                for (int i = 0; i < originalUVs.Length; i++)
                {
                    originalUVs[i] = uv[i];
                }
            }

            for (int i = 0; i < uv.Length; i++)
            {
                uv[i] = new Vector2((col * ratioSizeW) + (originalUVs[i].x * ratioSizeW), (row * ratioSizeH) + (originalUVs[i].y * ratioSizeH));
            }

            mesh.uv = uv;
        }
    }
}

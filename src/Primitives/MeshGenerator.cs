/*
 * Builds a quad mesh, visible from both sides, from an edge's points, optionally in a parent's
 * local space.
 */
using UnityEngine;

namespace Primitives
{
    public class MeshGenerator
    {
        public static Mesh DrawDoubleSidedMesh(Edge edge, Transform parentTransform = null)
        {
            Mesh mesh = new Mesh();

            var vertices = edge.ToArray();

            if (parentTransform)
            {
                for (int i = 0; i < vertices.Length; i++)
                {
                    vertices[i] = parentTransform.InverseTransformPoint(vertices[i]);
                }
            }

            mesh.vertices = vertices;

            var bottomLeftUv = new Vector2(0, 0);
            var topLeftUv = new Vector2(0, 1);
            var topRightUv = new Vector2(1, 1);
            var bottomRightUv = new Vector2(1, 0);
            mesh.uv = new Vector2[] { bottomLeftUv, topLeftUv, topRightUv, bottomRightUv};

            // Triangles 0-1-2 and 0-2-3 are repeated with reversed winding, so both faces render.
            // The four UVs require the edge to give four points in bottom-left, top-left,
            // top-right, bottom-right order.
            mesh.triangles = new int[] {0, 1, 2, 0, 2, 3, 0, 2, 1, 0, 3, 2};
            return mesh;
        }
    }
}

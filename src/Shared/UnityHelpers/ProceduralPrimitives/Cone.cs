/*
 * Builds and caches a cone mesh with height 1, base radius 1 and 18 sides. It is made of a bottom
 * cap, a top cap and a side strip, each with its own vertices so that normals and UVs can differ
 * per face.
 */
using UnityEngine;

namespace Shared.UnityHelpers.ProceduralPrimitives
{
    public static class Cone
    {
        private const float HEIGHT = 1f;

        private const float BOTTOM_RADIUS = 1f;

        private const float TOP_RADIUS = 0f;

        private const int NB_SIDES = 18;

        /// <summary>
        /// Cached mesh; the Mesh getter regenerates it when it is null or has been destroyed, since
        /// Unity's bool conversion is false for both.
        /// </summary>
        private static Mesh mesh;

        public static Mesh Mesh
        {
            get
            {
                if (!mesh)
                {
                    GenerateMesh();
                }

                return mesh;
            }
        }

        private static void GenerateMesh()
        {
            mesh = new Mesh();
            mesh.Clear();

            // There are 72 triangles for bottom, top and sides, and 38 cap vertices; the vertex
            // array adds 36 side vertices and 2 seam vertices, 76 in all.
            var nbTriangles = NB_SIDES + NB_SIDES + NB_SIDES * 2;
            var nbVertices = (NB_SIDES + 1) * 2;

            var vertices = new Vector3[nbVertices + NB_SIDES * 2 + 2];

            var pos = 0;

            var tauRad = Mathf.PI * 2f;
            // Indices 0..18 hold the base center, then ring points at pos/18 of a turn, so index
            // 18 lands back at angle 0.
            vertices[pos++] = new Vector3(0f, 0f, 0f);
            while (pos <= NB_SIDES)
            {
                var rad = (float) pos / NB_SIDES * tauRad;
                vertices[pos] = new Vector3(Mathf.Cos(rad) * BOTTOM_RADIUS, 0f, Mathf.Sin(rad) * BOTTOM_RADIUS);
                pos++;
            }

            // Indices 19..37 hold the apex, then a top ring at TOP_RADIUS; with TOP_RADIUS 0,
            // these points all sit on the apex.
            vertices[pos++] = new Vector3(0f, 1f, 0f);
            while (pos < nbVertices)
            {
                var rad = (float) (pos - NB_SIDES - 1) / NB_SIDES * tauRad;
                vertices[pos] = new Vector3(Mathf.Cos(rad) * TOP_RADIUS, 1f, Mathf.Sin(rad) * TOP_RADIUS);
                pos++;
            }

            var iter = 0;

            // Indices 38..73 hold 18 side pairs, each a top point then a bottom point at the same
            // angle; the loop stops at 74, leaving the last two slots.
            while (pos <= vertices.Length - 4)
            {
                var rad = (float) iter / NB_SIDES * tauRad;
                vertices[pos] = new Vector3(Mathf.Cos(rad) * TOP_RADIUS, 1f, Mathf.Sin(rad) * TOP_RADIUS);
                vertices[pos + 1] = new Vector3(Mathf.Cos(rad) * BOTTOM_RADIUS, 0, Mathf.Sin(rad) * BOTTOM_RADIUS);
                pos += 2;
                iter++;
            }

            // The final pair repeats the first side pair so the seam can carry its own UVs at u =
            // 1.
            vertices[pos] = vertices[nbVertices];
            vertices[pos + 1] = vertices[nbVertices + 1];

            // Cap normals point straight down or up; each side pair shares the horizontal radial
            // normal (cos, 0, sin).
            var normales = new Vector3[vertices.Length];
            pos = 0;
            while (pos <= NB_SIDES)
                normales[pos++] = Vector3.down;

            while (pos < nbVertices)
                normales[pos++] = Vector3.up;


            iter = 0;
            while (pos <= vertices.Length - 4)
            {
                var rad = (float) iter / NB_SIDES * tauRad;
                var c = Mathf.Cos(rad);
                var s = Mathf.Sin(rad);

                normales[pos] = new Vector3(c, 0f, s);
                normales[pos + 1] = normales[pos];
                pos += 2;
                iter++;
            }

            normales[pos] = normales[nbVertices];
            normales[pos + 1] = normales[nbVertices + 1];

            // Cap UVs map each ring to a circle of radius 0.5 around (0.5, 0.5); side UVs run u
            // from 0 to 17/18, with v = 1 at the top and v = 0 at the bottom.
            var uv = new Vector2[vertices.Length];

            pos = 0;
            uv[pos++] = new Vector2(0.5f, 0.5f);
            while (pos <= NB_SIDES)
            {
                var rad = (float) pos / NB_SIDES * tauRad;
                uv[pos] = new Vector2(Mathf.Cos(rad) * .5f + .5f, Mathf.Sin(rad) * .5f + .5f);
                pos++;
            }

            uv[pos++] = new Vector2(0.5f, 0.5f);
            while (pos < nbVertices)
            {
                var rad = (float) pos / NB_SIDES * tauRad;
                uv[pos] = new Vector2(Mathf.Cos(rad) * .5f + .5f, Mathf.Sin(rad) * .5f + .5f);
                pos++;
            }

            var v = 0;
            while (pos <= uv.Length - 4)
            {
                var t = (float) v / NB_SIDES;
                uv[pos] = new Vector3(t, 1f);
                uv[pos + 1] = new Vector3(t, 0f);
                pos += 2;
                v++;
            }

            // The seam pair gets u = 1, so the texture wraps once around the side without jumping
            // back to 0 on the last quad.
            uv[pos] = new Vector2(1f, 1f);
            uv[pos + 1] = new Vector2(1f, 0f);

            // There is room for 73 triangles: 18 in the bottom fan, 19 in the top fan and 36 on
            // the sides, which is why the array has 3 extra indices.
            var triangles = new int[nbTriangles * 3 + 3];

            var i = 0;
            var k = 0;
            // Bottom fan: (0, i+1, i+2) over ring vertices 1..18, then (0, 18, 1) closes the
            // circle.
            while (i < NB_SIDES - 1)
            {
                triangles[k] = 0;
                triangles[k + 1] = i + 1;
                triangles[k + 2] = i + 2;
                i++;
                k += 3;
            }

            triangles[k] = 0;
            triangles[k + 1] = i + 1;
            triangles[k + 2] = 1;
            i++;
            k += 3;


            // Top fan around apex 19, wound in the reverse order from the bottom fan so that it
            // faces the other way; its last triangle closes back to vertex 20.
            while (i < nbVertices - 2)
            {
                triangles[k] = i + 2;
                triangles[k + 1] = i + 1;
                triangles[k + 2] = NB_SIDES + 1;
                i++;
                k += 3;
            }

            triangles[k] = NB_SIDES + 2;
            triangles[k + 1] = i + 1;
            triangles[k + 2] = NB_SIDES + 1;
            i++;
            k += 3;

            // Skips to 38, the first side vertex.
            i++;

            // Each step joins two neighbouring side pairs into a quad: with i = 38, it emits (40,
            // 39, 38) and (40, 41, 39); the last step reaches seam pair 74 and 75.
            while (i <= nbTriangles)
            {
                triangles[k] = i + 2;
                triangles[k + 1] = i + 1;
                triangles[k + 2] = i;
                i++;
                k += 3;

                triangles[k] = i + 1;
                triangles[k + 1] = i + 2;
                triangles[k + 2] = i;
                i++;
                k += 3;
            }


            mesh.vertices = vertices;
            mesh.normals = normales;
            mesh.uv = uv;
            mesh.triangles = triangles;
            mesh.RecalculateBounds();
        }
    }
}

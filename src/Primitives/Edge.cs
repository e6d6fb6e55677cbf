/*
 * Holds four corner points of a quad, either given directly or built by extruding a segment by an
 * offset.
 */
using UnityEngine;

namespace Primitives
{
    public partial struct Edge
    {
        public Vector3 vertex0;
        public Vector3 vertex1;
        public Vector3 vertex2;
        public Vector3 vertex3;

        public Edge(Vector3 vertex0,  Vector3 vertex1, Vector3 vertex2, Vector3 vertex3)
        {
            this.vertex0 = vertex0;
            this.vertex1 = vertex1;
            this.vertex2 = vertex2;
            this.vertex3 = vertex3;
        }

        /// <summary>
        /// Corners run around the quad: (0,0,0) and (1,0,0) with offset (0,1,0) give (0,0,0),
        /// (0,1,0), (1,1,0), (1,0,0).
        /// </summary>
        public Edge(Vector3 vertex0, Vector3 vertex1, Vector3 offset)
        {
            this.vertex0 = vertex0;
            this.vertex1 = vertex0 + offset;
            this.vertex2 = vertex1 + offset;
            this.vertex3 = vertex1;
        }

        /// <summary>
        /// Array order matches the field order, vertex0 to vertex3.
        /// </summary>
        public Vector3[] ToArray()
        {
            return new Vector3[] {vertex0, vertex1, vertex2, vertex3};
        }
    }
}

// Stand-in for the Unity UI module (UnityEngine.UI.VertexHelper): the mesh a Graphic fills.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// Vertices and triangles of a UI mesh under construction.
    /// </summary>
    public class VertexHelper
    {
        private readonly List<Vector3> m_Positions = new List<Vector3>();
        private readonly List<int> m_Indices = new List<int>();

        /// <summary>
        /// Drops every vertex and triangle.
        /// </summary>
        public void Clear()
        {
            m_Positions.Clear();
            m_Indices.Clear();
        }
    }
}

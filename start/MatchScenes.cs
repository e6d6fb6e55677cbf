using System.Collections.Generic;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The match and tutorial scenes: their root objects and the serialized fields that the scene
    /// files would hold.
    /// </summary>
    public static partial class Program
    {
        /// <summary>
        /// The root objects of each match and tutorial scene, in the form of <see cref="SceneRoots"/>.
        /// </summary>
        private static readonly Dictionary<string, string[]> MatchSceneRoots = new Dictionary<string, string[]>();

        /// <summary>
        /// Sets the serialized fields of a match scene's object that the scene file would hold.
        /// </summary>
        private static void SetMatchSceneFields(Component component)
        {
        }
    }
}

using System;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    public abstract partial class ContextSiftterVector3Config : ContextSiftterConfig, IContextSift<Vector3>
    {
        /// <summary>
        /// Base for sifters that read a Vector3 from a process context.
        /// </summary>
        protected ContextSiftterVector3Config()
        {
        }

        /// <summary>
        /// The object the position is taken from: the sifter's result, or else the context
        /// object under GameObjectId.
        /// </summary>
        [SerializeField]
        public ContextSiftterIGameObjectConfig GameObjectSifter;

        [SerializeField]
        [ShowObjectId]
        public int GameObjectId;

        /// <summary>
        /// When set, the position is moved onto the nearest NavMesh point.
        /// </summary>
        [SerializeField]
        public bool SampleToNavmesh;

        public abstract Vector3 Evaluate(ProcessContext context);
    }
}

using System;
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
    }
}

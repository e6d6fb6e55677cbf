using System;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// One override set in the editor: wherever From is used, To is used instead.
    /// </summary>
    [Serializable]
    public class ConfigOverridePair : IObjectOverridePair
    {
        [SerializeField]
        private UnityEngine.Object from;

        [SerializeField]
        private UnityEngine.Object to;

        public UnityEngine.Object From => from;

        public UnityEngine.Object To => to;
    }
}

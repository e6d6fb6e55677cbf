using UnityEngine;

namespace UI.UGUI
{
    public partial class RouletteGrid
    {
        /// <summary>
        /// The way the roulette items run; only its direction counts.
        /// </summary>
        [SerializeField]
        private Vector3 direction = Vector3.right;
    }
}

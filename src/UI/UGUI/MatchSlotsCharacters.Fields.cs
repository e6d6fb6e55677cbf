using UnityEngine;

namespace UI.UGUI
{
    public partial class MatchSlotsCharacters
    {
        /// <summary>
        /// Character texture scales by how many players a side shows; set in the constructor.
        /// </summary>
        private Vector3 defaultScale;
        private Vector3 fourEnemiesTextureScale;
        private Vector3 threeEnemiesTextureScale;
        private Vector3 fourAlliesTextureScale;
    }
}

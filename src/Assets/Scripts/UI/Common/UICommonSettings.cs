/*
 * Holds the two team colors set in the inspector. The setters change them at runtime for every
 * component that reads this instance.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    public class UICommonSettings : MonoBehaviour
    {
        [SerializeField] private Color team1;
        [SerializeField] private Color team2;

        public Color Team1Color
        {
            get { return team1; }
            set { team1 = value; }
        }

        public Color Team2Color
        {
            get { return team2; }
            set { team2 = value; }
        }
    }
}

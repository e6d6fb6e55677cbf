/*
 * Minimap indicator that tints its icon with the colour configured for a given team colour type.
 */
using UI.UGUI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.MiniMap.Indicators
{
    [System.Serializable]
    public class UIMinimapIndicatorColor
    {
        public IndicatorTeamColorType teamColorType;
        public Color color;
    }

    public class UIMinimapTeamIndicator : UIMiniMapIndicator
    {
        [SerializeField] protected Image icon;

        [SerializeField]
        private List<UIMinimapIndicatorColor> teamColorsList = new List<UIMinimapIndicatorColor>();

        public override void SetTeamColorType(IndicatorTeamColorType teamColorType)
        {
            base.SetTeamColorType(teamColorType);
            // First throws if the list has no entry for the type; with duplicate entries, the
            // first entry's colour wins.
            var color = teamColorsList.First(item => item.teamColorType == teamColorType);
            icon.color = color.color;
        }
    }
}

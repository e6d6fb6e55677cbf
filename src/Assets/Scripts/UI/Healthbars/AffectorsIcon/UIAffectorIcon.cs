/*
 * Single affector icon that remembers its affector id and tints its image with either the positive
 * or the negative color.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Healthbars.AffectorsIcon
{
    public class UIAffectorIcon : MonoBehaviour
    {
        public string AffectorId { get; private set; }
        [SerializeField] private Image icon;

        [SerializeField] private Color positiveColor = Color.green;
        [SerializeField] private Color negativeColor = Color.red;

        public void Show(string affectorId, bool isNegative, Sprite sprite)
        {
            // UIPlayerAffectorIcon searches its icons by this id, so it must be set before any
            // lookup.
            this.AffectorId = affectorId;
            this.icon.sprite = sprite;
            this.icon.color = isNegative ? this.negativeColor : this.positiveColor;
        }
    }
}

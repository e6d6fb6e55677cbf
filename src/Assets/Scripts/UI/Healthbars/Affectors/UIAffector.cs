/*
 * UI icon for one affector id that tints its image by polarity and counts how many times the same
 * affector is stacked on it.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Healthbars.Affectors
{
    public class UIAffector : MonoBehaviour
    {
        public string AffectorId { get; private set; }
        public int StackCount { get; private set; }

        [SerializeField] private Image icon;

        [SerializeField] private Color positiveColor = Color.green;
        [SerializeField] private Color negativeColor = Color.red;

        public void Show(string affectorId, bool isNegative, Sprite sprite)
        {
            this.AffectorId = affectorId;
            this.icon.sprite = sprite;
            this.icon.color = isNegative ? this.negativeColor : this.positiveColor;
            // Show resets the count to 1. Stack and Pop change it by one with no bounds check.
            this.StackCount = 1;
        }

        public void Stack()
        {
            ++this.StackCount;
        }

        public void Pop()
        {
            --this.StackCount;
        }
    }
}

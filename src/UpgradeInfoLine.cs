/*
 * Fills one row of the upgrade info list with a description, an active or inactive sprite and a
 * level number shown one-based.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeInfoLine : MonoBehaviour
{
    [SerializeField] private Text selfText;
    [SerializeField] private Image selfImage;
    [SerializeField] private Sprite activeSprite;
    [SerializeField] private Sprite inactiveSprite;
    [SerializeField] private Text levelText;

    public void Generate(int level, string description, bool isActive)
    {
        selfText.text = description;
        selfImage.sprite = isActive ? activeSprite : inactiveSprite;
        // The index is shown plus one, so index 0 reads "1".
        levelText.text = (level + 1).ToString();
    }
}

/*
 * Shows the info popup for one characteristic: a localized title and one UpgradeInfoLine per level
 * description, with the levels reached so far marked active. Activate makes the block visible and
 * builds the lines in a coroutine, one per frame. Deactivate hides it and destroys every line
 * created since the last Deactivate.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Helpers;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;


namespace SolleTia.CharacterUpgrades.UI
{
    public class UpgradeInfoBlock : MonoBehaviour
    {
        [SerializeField] private RectTransform parentTransform;
        [SerializeField] private Text titleText;
        [SerializeField] private Transform infoBlockTransform;
        [SerializeField] private Transform pipeTransform;
        [SerializeField] private RectTransform layoutRect;
        public UpgradeInfoLine infoObjectLine;

        /// <summary>
        /// Lines accumulate here across Activate calls until Deactivate destroys and clears them.
        /// </summary>
        private readonly List<UpgradeInfoLine> lines = new List<UpgradeInfoLine>();

        public void Activate(int activeLevel, string[] descriptions, string titleName, Transform infoObjectTransform, Transform pipeTransformObject)
        {
            gameObject.SetActive(true); 

            StartCoroutine(NextFrameActivate(activeLevel, descriptions, titleName));
        }

        private IEnumerator NextFrameActivate(int activeLevel, string[] descriptions, string titleName)
        {
            titleText.text = Localization.Get(titleName);
            yield return null;

            for (int i = 0; i < descriptions.Length; i++)
            {
                yield return null;
                var infoObject = Instantiate(infoObjectLine, parentTransform);
                lines.Add(infoObject);
                infoObject.Generate(i, descriptions[i], i <= activeLevel);
            }
            yield return null;
            layoutRect.sizeDelta = new Vector2(layoutRect.sizeDelta.x, 1);

        }

        public void Deactivate()
        {
            // Hiding the object also stops a coroutine still building lines, so no new line is
            // added after the list is cleared.
            gameObject.SetActive(false);
            foreach (var line in lines)
            {
                Destroy(line.gameObject);
            }
            lines.Clear();
        }
    }
}

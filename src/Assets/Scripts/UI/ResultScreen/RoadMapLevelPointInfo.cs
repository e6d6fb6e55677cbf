/*
 * Inspector data for points on the road map: each point lists its UI objects, line segments and
 * item slots. RoadMapLevelItemsHandler.FindItemSlot claims these slots and sets slotUsed on them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    [System.Serializable]
    public class LevelPointInfo
    {
        public GameObject levelPoint;
        public Text levelInfoText;
        public float tilePartAnimationProgress;

        public List<GameObject> backgroundLevelLines = new List<GameObject>();
        public List<GameObject> progressLevelLines = new List<GameObject>();

        public List<LevelUnlockItemSlot> itemSlots;

        [HideInInspector] public int representedLevel;
        [HideInInspector] public bool levelupSent;
    }

    [System.Serializable]
    public class LevelUnlockItemSlot
    {
        public LevelItemPosition itemPosition;
        public GameplayItemBackgroundType backgroundType;
        /// <summary>
        /// Once any big-background slot is taken, FindItemSlot skips slots with this flag when
        /// placing another big-background item.
        /// </summary>
        public bool overridedByBigBackgroundItem;

        [HideInInspector] public bool slotUsed;
    }
}

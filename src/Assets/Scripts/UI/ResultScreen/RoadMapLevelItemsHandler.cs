/*
 * Lays out a level's unlockable items on a circle around a pivot on the road map.
 * InitiliazeWithLevel asks the info provider for the level's items and shows the level number and
 * its locked or unlocked look. For each item it claims a free slot of matching background type,
 * adopts that slot's LevelItemPosition, and spawns a prefab child whose RoadMapUnlockableItem is
 * initialized with the item. itemHandlers and itemHolderSettings are read in parallel by index. On
 * every Update, in the editor as well, handler i is placed from setting i when that setting has
 * changed, and handlers without a setting are hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    /// <summary>
    /// Polar position of an item around the pivot. It keeps the values last applied so the handler
    /// repositions the item only after a change.
    /// </summary>
    [System.Serializable]
    public class LevelItemPosition
    {
        /// <summary>
        /// Angle and radius last written to the transform. MarkUpdated(false) sets them to -1 to
        /// force the next update.
        /// </summary>
        private float _appliedAngleValue;
        private float _appliedRadiusValue;

        [Range(0, 360)]
        public float angle;

        [Range(0, 300)]
        public float radius;


        /// <summary>
        /// Clamps to the same 0 to 360 and 0 to 300 ranges that the Range attributes give the
        /// inspector sliders.
        /// </summary>
        public LevelItemPosition(float angle, float radius)
        {
            this.angle = Mathf.Clamp(angle, 0.0f, 360.0f);
            this.radius = Mathf.Clamp(radius, 0.0f, 300.0f);
        }

        /// <summary>
        /// Compares whole-number parts only. A change from 45.2 to 45.9 degrees is not applied,
        /// while a change from 45.9 to 46.0 is.
        /// </summary>
        public bool UpdateNeeded()
        {
            return ((int)_appliedAngleValue != (int)angle) || ((int)_appliedRadiusValue != (int)radius);
        }

        /// <summary>
        /// With updated false, both applied values become -1. That cannot equal the truncated value
        /// of a non-negative angle or radius, so UpdateNeeded then returns true.
        /// </summary>
        public void MarkUpdated(bool updated)
        {
            _appliedAngleValue = updated ? angle : -1;
            _appliedRadiusValue = updated ? radius : -1;
        }
    }

    [ExecuteInEditMode]
    public class RoadMapLevelItemsHandler : MonoBehaviour
    {
        [SerializeField]
        protected GameObject pivotPointObject;

        [SerializeField]
        protected GameObject unlockableItemPrefab;

        [SerializeField]
        protected Text levelText;

        [SerializeField]
        protected Image levelBackgroundImage;

        protected IRoadMapItemsInfoProvider roadMapInfoProvider;
        protected RoadMapLevelUnlockableItemsInfo infoItem;

        [SerializeField]
        protected List<LevelItemPosition> itemHolderSettings = new List<LevelItemPosition>();

        protected List<RoadMapUnlockableItem> itemHandlers = new List<RoadMapUnlockableItem>();

        /// <summary>
        /// Runs every frame, and through ExecuteInEditMode also in the editor, so inspector edits
        /// to angles and radii move the items live.
        /// </summary>
        private void Update()
        {
            CheckLevelItemHolderSettings();
        }

        public void InitiliazeWithLevel(int level, List<LevelUnlockItemSlot> itemSlots, IRoadMapItemsInfoProvider infoProvider)
        {
            roadMapInfoProvider = infoProvider;
            // Must precede SetUnlockedStatus. It gives the background Image its own material copy,
            // so setting _IsGrayscale does not change other Images sharing the material.
            PrepareGrayScaleMaterials();

            infoItem = roadMapInfoProvider.LevelUnlockableItemsInfo(level);
            if(infoItem != null)
            {
                levelText.text = infoItem.level.ToString();

                bool levelUnlocked = roadMapInfoProvider.GetPlayerInitialLevel() >= infoItem.level;
                // Runs before itemHandlers is cleared, so it reaches only handlers from an earlier
                // initialization. The new items get the status through Initialize below.
                SetUnlockedStatus(levelUnlocked, false);

                itemHolderSettings.Clear();
                itemHandlers.Clear();

                foreach(var item in infoItem.levelUnlockableItems)
                {
                    // The slot object belongs to the caller's list. Marking it used means later
                    // lookups on the same list, for this level or another one, skip it.
                    var slot = FindItemSlot(itemSlots, item.backType);
                    if(slot != null)
                    {
                        slot.slotUsed = true;
                        itemHolderSettings.Add(slot.itemPosition);
                        // The list stores the slot's own LevelItemPosition instance, so edits to
                        // either are the same object. Marking it not updated makes the next Update
                        // place the item.
                        slot.itemPosition.MarkUpdated(false);

                        var go = Assets.Scripts.UI.Common.UITools.AddChild(gameObject, unlockableItemPrefab);
                        var itemComponet = go.GetComponentInChildren<RoadMapUnlockableItem>();
                        if(itemComponet != null)
                        {
                            itemHandlers.Add(itemComponet);
                            itemComponet.Initialize(item, levelUnlocked);
                        }
                    }
                    else 
                    {                         
                        Debug.LogWarning("RoadMapLevelItemsHandler - can't find slot for item '" + item + "'");
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first unused slot of the requested background type, or null if there is
        /// none. When a big-background item is requested and some big-background slot is already
        /// taken, slots flagged overridedByBigBackgroundItem are skipped too. Example: for slots
        /// [Big used, Big flagged free, Big free] and a Big request, the third slot is returned.
        /// </summary>
        protected LevelUnlockItemSlot FindItemSlot(List<LevelUnlockItemSlot> itemSlots, GameplayItemBackgroundType backType)
        {
            bool bigBackgroundItemUsed = false;
            foreach(var slot in itemSlots)
            {
                if(slot.backgroundType == GameplayItemBackgroundType.BigSizeBackground && slot.slotUsed)
                {
                    bigBackgroundItemUsed = true;
                    break;
                }
            }

            bool searchingForBigBackgroundItem = backType == GameplayItemBackgroundType.BigSizeBackground;
            bool searchingForBigBackgroundItemIfPossible = searchingForBigBackgroundItem && bigBackgroundItemUsed;

            foreach(var slot in itemSlots)
            {
                bool finalItemConditionCheckResult = searchingForBigBackgroundItemIfPossible ? !slot.overridedByBigBackgroundItem : true;

                if(slot.backgroundType == backType && !slot.slotUsed && finalItemConditionCheckResult) 
                {
                    return slot;
                }
            }

            return null;
        }

        public void SetUnlockedStatus(bool unlocked, bool animated)
        {
            // 0 shows the material in color and 1 in grayscale, used for a locked level.
            var status = unlocked ? 0.0f : 1.0f;

            var levelBackgroundImageMaterial = levelBackgroundImage.material;
            levelBackgroundImageMaterial.SetFloat("_IsGrayscale", status);


            foreach(var currentItem in itemHandlers)
            {
                currentItem.SetUnlockedStatus(unlocked, animated);
            }
        }

        public void ConfigureUnlockableItemsWithTapDelegate(OnTapUnlockableItem onTapDelegate)
        {
            foreach(var currentItem in itemHandlers)
            {
                currentItem.onTapDelegate = onTapDelegate;
            }
        }

        /// <summary>
        /// Example: with three handlers and two settings, handler 2 is hidden. A setting is applied
        /// only when UpdateNeeded reports a change, and is then marked applied.
        /// </summary>
        protected void CheckLevelItemHolderSettings()
        {
            for(int i = 0; i < itemHandlers.Count; i++)
            {
                var currentContainerObject = itemHandlers[i].gameObject;

                if(i < itemHolderSettings.Count)
                {
                    currentContainerObject.SetActive(true);
                    var itemPosition = itemHolderSettings[i];

                    if(itemPosition != null && itemPosition.UpdateNeeded())
                    {
                        var pivotPoint = pivotPointObject.transform.localPosition;
                        // The item starts straight above the pivot at the radius distance.
                        // Rotating by the negated angle moves it clockwise, so an angle of 90 with
                        // radius 100 lands at the pivot plus (100, 0).
                        var initialPosition = new Vector3(pivotPoint.x, pivotPoint.y + itemPosition.radius, pivotPoint.z);
                        var pointInRotatePosition = RotatePointAroundPivot(initialPosition, pivotPoint, -itemPosition.angle);
                        currentContainerObject.transform.localPosition = pointInRotatePosition;
                        itemPosition.MarkUpdated(true);
                    }
                }
                else
                {
                    currentContainerObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Rotates point about pivot around the z axis by angles degrees. Positive angles turn
        /// counterclockwise in the x-y plane.
        /// </summary>
        protected Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, float angles)
        {
            return Quaternion.Euler(new Vector3(0.0f, 0.0f, angles)) * (point - pivot) + pivot;
        }

        protected void PrepareGrayScaleMaterials()
        {
            var tmpMaterial = Instantiate(levelBackgroundImage.material);
            levelBackgroundImage.material = tmpMaterial;
        }

    }
}

/*
 * Turns workshop reward data into preview objects under a UI parent. WorkshopRewardsCreator keeps
 * one reward prefab, which the first Initialize call sets. It wraps either an array of produced
 * items or a level's reward set in a WorkshopItemReward subclass. Calling CreateGraphics on that
 * wrapper adds one prefab copy per shown reward, fills its WorkshopCurrencyPreview and moves it to
 * the end of the parent's children, so previews appear in creation order. Initialize has to run
 * first, because every copy is made from WorkshopRewardPrefab.
 */
using Core;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UI.UGUI.Workshop;
using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// Callers read NewWorkshopLevel to learn whether a reward carries a workshop level. It stays
    /// null unless a subclass overrides it, as the level reward does.
    /// </summary>
    public abstract class WorkshopItemReward
    {
        public virtual int? NewWorkshopLevel => null;
        public abstract void CreateGraphics(GameObject parent);

        /// <summary>
        /// Both subclasses use this. Each null-conditional step skips the rest when the child or a
        /// component is missing, and SetAsLastSibling places the new preview after every preview
        /// added before it.
        /// </summary>
        protected void CreateGraphicObject(GameObject parent, CatalogItem catalogItem)
        {
            var rewardOnPanel = UIHelper.AddChild(parent, WorkshopRewardsCreator.WorkshopRewardPrefab);
            rewardOnPanel?.GetComponent<WorkshopCurrencyPreview>()?.CreateGraphic(catalogItem);
            rewardOnPanel?.GetComponent<RectTransform>()?.SetAsLastSibling();
        }
    }

    public static class WorkshopRewardsCreator
    {
        /// <summary>
        /// Static, so once set the prefab outlives every panel instance, and a later Initialize
        /// with a different prefab is ignored.
        /// </summary>
        private static bool initialized;
        public static GameObject WorkshopRewardPrefab { get; private set; }

        public static void Initialize(GameObject workshopRewardPrefab)
        {
            if (initialized)
            {
                return;
            }

            WorkshopRewardPrefab = workshopRewardPrefab;
            initialized = true;
        }

        /// <summary>
        /// The overloads choose the wrapper by argument type: produced items report no level, level
        /// rewards do.
        /// </summary>
        public static WorkshopItemReward GetRewardedItem(WorkshopRewards.ProducedItem[] producedItems)
        {
            return new WorkshopProducedItem(producedItems);
        }

        public static WorkshopItemReward GetRewardedItem(WorkshopRewards.RewardedItemsForLevel rewardedItemsForLevel)
        {
            return new WorkshopRewardedItem(rewardedItemsForLevel);
        }
    }


    public class WorkshopProducedItem : WorkshopItemReward
    {
        private WorkshopRewards.ProducedItem[] producedItems;

        public WorkshopProducedItem(WorkshopRewards.ProducedItem[] producedItems)
        {
            this.producedItems = producedItems;
        }

        /// <summary>
        /// Each produced item is looked up by catalog name and id and skipped if it is not found. A
        /// bundle is replaced by its contents, one level deep: bundled entries are shown as they
        /// are found, with no further bundle check. For a bundle of three entries where one cannot
        /// be resolved, two previews are added.
        /// </summary>
        public override void CreateGraphics(GameObject parent)
        {
            foreach (var producedItem in producedItems)
            {
                var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(producedItem.CatalogName, producedItem.ItemId);
                if (catalogItem == null)
                {
                    continue;
                }

                if (catalogItem.IsBundle())
                {
                    foreach (var bundledItem in catalogItem.Bundle.BundledItems)
                    {
                        var bundledCatalogItem = PlayFabCatalogsCtrl.FindCatalogItem(bundledItem);
                        if (bundledCatalogItem == null)
                        {
                            continue;
                        }

                        CreateGraphicObject(parent, bundledCatalogItem);
                    }
                }
                else
                {
                    CreateGraphicObject(parent, catalogItem);
                }
            }
        }
    }

    public class WorkshopRewardedItem : WorkshopItemReward
    {
        private WorkshopRewards.RewardedItemsForLevel rewardedItem;

        public WorkshopRewardedItem(WorkshopRewards.RewardedItemsForLevel rewardedItem)
        {
            this.rewardedItem = rewardedItem;
        }

        /// <summary>
        /// Reports the level carried by the reward set, replacing the base null.
        /// </summary>
        public override int? NewWorkshopLevel => rewardedItem.Level;

        /// <summary>
        /// On-screen order follows the checks: a details preview tagged "GD" first, then a money
        /// preview tagged "MO", then catalog items, with bundles expanded the same way as produced
        /// items. An amount of zero or less adds no currency preview, so 0 details and 50 money
        /// show only the money entry, followed by the items.
        /// </summary>
        public override void CreateGraphics(GameObject parent)
        {
            if (rewardedItem.Details > 0)
            {
                var rewardedGd = UIHelper.AddChild(parent, WorkshopRewardsCreator.WorkshopRewardPrefab);
                rewardedGd?.GetComponent<WorkshopCurrencyPreview>()
                    ?.CreateGraphic("GD", rewardedItem.Details);
                rewardedGd.GetComponent<RectTransform>().SetAsLastSibling();
            }

            if (rewardedItem.Money > 0)
            {
                var rewardedMo = UIHelper.AddChild(parent, WorkshopRewardsCreator.WorkshopRewardPrefab);
                rewardedMo?.GetComponent<WorkshopCurrencyPreview>()
                    ?.CreateGraphic("MO", rewardedItem.Money);
                rewardedMo.GetComponent<RectTransform>().SetAsLastSibling();
            }

            foreach (var levelItem in rewardedItem.Items)
            {
                var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(levelItem.CatalogName, levelItem.ItemId);
                if (catalogItem == null)
                {
                    continue;
                }

                if (catalogItem.IsBundle())
                {
                    foreach (var bundledItem in catalogItem.Bundle.BundledItems)
                    {
                        var bundledCatalogItem = PlayFabCatalogsCtrl.FindCatalogItem(bundledItem);
                        if (bundledCatalogItem == null)
                        {
                            continue;
                        }

                        CreateGraphicObject(parent, bundledCatalogItem);
                    }
                }
                else
                {
                    CreateGraphicObject(parent, catalogItem);
                }
            }
        }
    }
}

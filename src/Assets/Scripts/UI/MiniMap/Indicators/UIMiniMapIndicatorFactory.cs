/*
 * Builds minimap indicators and the movable wrappers that place them. Initialize creates one pool
 * per inspector entry and stores the world and container bounds and the rotation flag that every
 * wrapper receives, so it must run before any Create call. CreateIndicator takes a pooled instance
 * when a pool exists for the given prefab and otherwise instantiates a fresh copy under this
 * transform. The camera indicator is always instantiated fresh and tracks a plain GameObject.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.RensaNor.Bonuses;
using Assets.Scripts.UI.Patterns;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Assets.Scripts.UI.MiniMap.Indicators
{
    public class UIMiniMapIndicatorFactory : MonoBehaviour
    {
        [SerializeField]
        private UIMiniMapIndicator cameraIndicatorPrefab;
        [SerializeField]
        private UIMinimapBonusActionArea bonusIndicatorPrefab;

        [SerializeField]
        private List<UIMinimapIndicatorPoolInfo> poolInfoList = new List<UIMinimapIndicatorPoolInfo>();

        private List<MonoBehaviourPool<UIMiniMapIndicator>> poolList = new List<MonoBehaviourPool<UIMiniMapIndicator>>();

        private Bounds worldBounds;
        private Bounds containerBounds;
        private bool needRotate;

        public bool IsInitialized { get; private set; }

        public void Initialize(Bounds world, Bounds container, bool needRotate)
        {
            // Calling Initialize again appends a second set of pools; lookups then use the first
            // matching pool.
            foreach (var info in poolInfoList)
            {
                var pool = new MonoBehaviourPool<UIMiniMapIndicator>(info.indicatorPrefab, transform, info.poolCapacity);
                poolList.Add(pool);
            }

            this.needRotate = needRotate;
            worldBounds = world;
            containerBounds = container;
            IsInitialized = true;
        }

        private T CreateNewIndicator<T>(T template) where T : UIMiniMapIndicator
        {
            var instance = Instantiate(template);
            instance.transform.SetParent(transform, false);
            // Initialize activates the instance and, since it is then active, hides its content
            // until the end of the frame.
            instance.Initialize();
            return instance;
        }

        private IMovableIndicator CreateNewMovable<T>(IMinimapIndicatorAspect minimapAspect, T indicator) where T : UIMiniMapIndicator
        {
            var movableIndicator = new UIMiniMapMovableIndicator<T>(minimapAspect, indicator, worldBounds, containerBounds, needRotate);
            return movableIndicator;
        }

        private IMovableIndicator CreateNewMovableFromPool<T>(IMinimapIndicatorAspect minimapAspect, MonoBehaviourPool<T> pool) 
            where T : UIMiniMapIndicator
        {
            var indicator = pool.Take();
            indicator.Initialize();
            // Passing the pool makes the wrapper's Destroy return the instance to the pool instead
            // of destroying it.
            var movableIndicator = new UIMiniMapMovableIndicator<T>(minimapAspect, indicator, worldBounds, containerBounds, pool, needRotate);
            return movableIndicator;
        }


        public IMovableIndicator CreateMinimapCameraIndicator(GameObject cameraOwner)
        {
            var cameraIndicatorInstance = Instantiate(cameraIndicatorPrefab);
            cameraIndicatorInstance.transform.SetParent(transform, false);
            cameraIndicatorInstance.Initialize();
            // This wrapper is built from a GameObject, so no minimap aspect is registered for the
            // camera indicator.
            var cameraIndicatorMovable = new UIMiniMapMovableIndicator<UIMiniMapIndicator>(cameraOwner, cameraIndicatorInstance, worldBounds, containerBounds, needRotate);
            return cameraIndicatorMovable;
        }

        public IMovableIndicator CreateIndicator(IMinimapIndicatorAspect minimapAspect, UIMiniMapIndicator indicatorPrefab)
        {
            // Pools are matched by comparing the prefab GameObject's instance ID with each pool's
            // IndicatorPrefabInstanceID; a prefab with no pool falls back to direct instantiation.
            var prefabId = indicatorPrefab.gameObject.GetInstanceID();
            var pool = poolList.FirstOrDefault((item) => item.IndicatorPrefabInstanceID() == prefabId);

            IMovableIndicator result = pool != null
                ? CreateNewMovableFromPool(minimapAspect, pool)
                : CreateNewMovable(minimapAspect, CreateNewIndicator(indicatorPrefab));
            return result;
        }
    }
}

    /*
     * Builds a unit's visual in two layers: a base visual object attached under the owner's visual
     * root, and a skinned mesh set under it that receives visual parts. The mesh set can be
     * detached, after which it is tracked separately so that parts can still be removed from it
     * while new parts are ignored. Before-events and after-events bracket every creation or
     * detachment of the visual so that other aspects can react.
     */
    namespace Core.GameLogic.Aspects
    {
        using static Core.Client;
        using Configs.Visual;
        using Shared.GameLogic.Aspects;
        using Shared.GameLogic.Aspects.Configs;
        using Shared.GameLogic.GameModes;
        using Shared.GameLogic.GameObjects;
        using UnityEngine;
        using Debug = Core.Debug;
        using global::Core.Visual;
        using global::Core.Visual.Animations;

        public class UnitVisualAspect : BaseVisualAspect
        {
            private IVisualObject baseVisual;
            
            public UnitVisualAspect(){}
            
            private UnitVisualAspectConfig Config => GetConfig<UnitVisualAspectConfig>();

            private SkinnedMeshUnitAnimator CurrentMeshSet { get; set; }
            /// <summary>
            /// Set by DetachVisual and cleared again by the next initialization or by release.
            /// </summary>
            private SkinnedMeshUnitAnimator DetachedMeshSet { get; set; }
            
            public override void StartAspect()
            {
                base.StartAspect();
                InitializeVisual();
            }

            public override void Release()
            {
                base.Release();
                
                // Only the attached mesh set is unparented and returned to the cache; a detached
                // one is just forgotten here.
                if(CurrentMeshSet != null)
                {
                    CurrentMeshSet.Parent = null;
                    CurrentMeshSet.SendToCache();
                    CurrentMeshSet = null;
                }
                DetachedMeshSet = null;
            }
            
            private void InitializeVisual()
            {
                OnBeforeChangeVisual?.Invoke();
                OnBeforeCreateSomeVisual?.Invoke();
                
                // Both objects are created only when missing, so repeated calls reuse them.
                if (baseVisual == null)
                {
                    baseVisual = Game.GameObjectFactory.CreateObject(
                        transform.position, transform.rotation, Config.BaseVisualPrefab);
                    Owner.VisualRootTransform.AddChild(baseVisual, addToLocal: true);
                }

                DetachedMeshSet = null;
                if (CurrentMeshSet == null)
                {
                    CurrentMeshSet = Game.SkinnedMeshUnitFactory.CreateObject(
                        baseVisual.transform.position, baseVisual.transform.rotation, Config.PlayerMeshesSetPrefab);
                    baseVisual.AddChild(CurrentMeshSet, addToLocal: true);
                }

                // If the mesh set could not be created, the after-events are not raised, although
                // the before-events already were.
                if(CurrentMeshSet == null)
                {
                    Debug.LogErrorVisuals("нет визуала - нет инициализации ёпта. А чего его нет?");
                    return;
                }

                OnChangeVisual?.Invoke();
                OnCreateSomeVisual?.Invoke();
            }

            public override IVisualTransform DetachVisual()
            {
                if (CurrentMeshSet == null)
                    return null;

                OnBeforeChangeVisual?.Invoke();
                OnBeforeDestroySomeVisual?.Invoke();

                // The set is unparented, kept as the detached set and returned to the caller;
                // after this, AddVisualPart and RemoveVisualPart do nothing until a new mesh set
                // exists.
                var cachedVisual = CurrentMeshSet;
                
                CurrentMeshSet.Parent = null;
                DetachedMeshSet = CurrentMeshSet;
                CurrentMeshSet = null;
                
                OnChangeVisual?.Invoke();
                OnDestroySomeVisual?.Invoke();
                
                return cachedVisual;
            }
            
            public override void AddVisualPart(IVisualPartConfig partConfig)
            {
                CurrentMeshSet?.AddVisualPart(partConfig);
            }

            public override void RemoveVisualPart(IVisualPartConfig partConfig)
            {
                CurrentMeshSet?.RemoveVisualPart(partConfig);
            }
            
            protected override void RemoveDetachedVisualPart(IVisualPartConfig partConfig)
            {
                DetachedMeshSet?.RemoveVisualPart(partConfig);
            }

            /// <summary>
            /// Returns this aspect's config whether or not a visual currently exists.
            /// </summary>
            public override UnitVisualAspectConfig GetUnitVisualIfExist()
            {
                return Config;
            }
        }
    }

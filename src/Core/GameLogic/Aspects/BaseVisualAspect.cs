/*
 * Base for visual aspects, built around the owner's visual-root Fader. When all aspects have
 * started, it hooks the hide value and the team, affector and fog-of-war events. These drive the
 * fader's hide flag, team hue shift, fade state and colour effects. Affector add and remove map
 * each configured visual part through the owner's override and pass it to the part methods, which
 * subclasses implement; the base versions only log. CreateVisualObjects and
 * SendToCacheCreatedObjects spawn prefabs under the visual root and return them to the factory
 * cache, each wrapped in before and after events. Release undoes the subscriptions and then clears
 * every event delegate.
 */
using System;
using System.Collections.Generic;
using static Core.Client;
using Core.FogOfWar;
using Core.FogOfWar.Faders;
using Core.GameLogic.Aspects.Configs.Visual;
using Core.Shared.CombineValue;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.Visual;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameObjects;
using Core.Visual;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public abstract class BaseVisualAspect : BaseAspect, IVisualAspect
    {
        /// <summary>
        /// Initialized in AllAspectsStarted with a base value of false; each change is forwarded to
        /// Fader.Hide.
        /// </summary>
        public CombineBoolValue HideVisual { get; set; } = new CombineBoolValue(false);

        /// <summary>
        /// Counts outstanding semi-transparency requests: each true adds one and each false removes
        /// one.
        /// </summary>
        private int semiTransparentCounter;

        //уничтожаемые после смерти объекты
        protected List<IVisualObject> CreatedObjects = new List<IVisualObject>();

        #region IVisualAspect implementation

        public Action OnChangeFxTransforms { get; set; }
        public Action OnBeforeChangeVisual { get; set; }
        public Action OnBeforeCreateSomeVisual { get; set; }
        public Action OnBeforeDestroySomeVisual { get; set; }
        public Action OnChangeVisual { get; set; }
        public Action OnCreateSomeVisual { get; set; }
        public Action OnDestroySomeVisual { get; set; }

        #endregion

        public Action<IAspect> OnSwitchAspectRealization { get; set; }

        public bool IsSemiTransparent
        {
            get { return semiTransparentCounter > 0; }
            set
            {
                // Example: two sources set true (counter 2), then one sets false (counter 1), so
                // the object stays semi-transparent until the second false.
                semiTransparentCounter += value ? 1 : -1;
                Owner.VisualRootTransform.Fader.SemiTransparent = IsSemiTransparent;
            }
        }
        public virtual IVisualTransform DetachVisual()
        {
            Debug.LogErrorVisuals("This VisualAspect not implemented DetachVisual!");
            return null;
        }

        public virtual UnitVisualAspectConfig GetUnitVisualIfExist()
        {
            Debug.LogErrorVisuals("This VisualAspect not implemented: GetUnitVisual!");
            return null;
        }

        //здесь мы добавляем визуалку на старую(уже существующую) визуалку
        public virtual void AddVisualPart(IVisualPartConfig partConfig){Debug.LogErrorVisuals("This VisualAspect not implemented AddVisualPart!"); }

        //здесь убираем визуалку со старой визуалки. можно остановить генерацию эффектов, как вариант.
        public virtual void RemoveVisualPart(IVisualPartConfig partConfig) { Debug.LogErrorVisuals("This VisualAspect not implemented RemoveVisualPart!"); }

        //здесь убираем визуалку со старого уже отключившейся визуалки. принципиальная разница с предыдущим методом только тем, что тут мы не трогаем визуалку, потому что она уже отключилась. (например можно использовать чтобы уничтожить генератор частиц, потому что он ненужен.)
        protected virtual void RemoveDetachedVisualPart(IVisualPartConfig partConfig) { Debug.LogErrorVisuals("This VisualAspect not implemented RemoveVisualPart!"); }

        public void ResetTransparency()
        {
            // Drops all outstanding requests at once, regardless of how many true sets are still
            // unmatched.
            semiTransparentCounter = 0;
            Owner.VisualRootTransform.Fader.SemiTransparent = false;
        }

        public virtual void CopyEvents(IAspect oldRealization)
        {
            // Handlers from the previous realization are carried over, so subscribers keep getting
            // events after the aspect is swapped.
            var other = oldRealization.Cast<IVisualAspect>();

            OnChangeFxTransforms = other.OnChangeFxTransforms;
            OnBeforeChangeVisual = other.OnBeforeChangeVisual;
            OnBeforeCreateSomeVisual = other.OnBeforeCreateSomeVisual;
            OnBeforeDestroySomeVisual = other.OnBeforeDestroySomeVisual;
            OnChangeVisual = other.OnChangeVisual;
            OnCreateSomeVisual = other.OnCreateSomeVisual;
            OnDestroySomeVisual = other.OnDestroySomeVisual;
        }

        public override void AllAspectsStarted()
        {
            // Must run before the subscription below so the handler sees changes only from the
            // initialized value.
            HideVisual.InitializeValue(new CombineBoolData() { BaseValue = false }, Owner.UserId);
            HideVisual.OnChangeValue += OnChangeHideVisual;

            var teamAspect = Owner.GetActiveAspect<ITeamAspect>();
            if (teamAspect != null)
            {
                teamAspect.OnTeamChanged += OnTeamChanged;
                // Applies the current team right away instead of waiting for the first change.
                OnTeamChanged(teamAspect.Team, Owner);
            }

            var receiveAffector = Owner.GetActiveAspect<IReceiveAffectorAspect>();
            if (receiveAffector != null)
            {
                receiveAffector.OnAddAffector += OnAddAffector;
                receiveAffector.OnRemoveAffector += OnRemoveAffector;
            }

            var fogOfWarActor = Owner.GetActiveAspect<IFogOfWarActorAspect>();
            if (fogOfWarActor != null)
            {
                fogOfWarActor.OnVisibleChanged += OnFogVisibleChanged;
                fogOfWarActor.OnInvisibleChanged += OnInVisibleChanged;
            }

            // Brings the fade state and fader in line once, after all subscriptions are in place.
            UpdateVisibility();
            Owner.VisualRootTransform.Fader.Update(true);
        }

        public override void Release()
        {
            HideVisual.Release();
            HideVisual.OnChangeValue -= OnChangeHideVisual;
            // Runs before the delegates are nulled below, so listeners still receive the destroy
            // events for the returned objects.
            SendToCacheCreatedObjects();
            var fogOfWarActor = Owner.GetActiveAspect<IFogOfWarActorAspect>();

            if (fogOfWarActor != null)
            {
                fogOfWarActor.OnVisibleChanged -= OnFogVisibleChanged;
                fogOfWarActor.OnInvisibleChanged -= OnInVisibleChanged;
            }

            var teamAspect = Owner.GetActiveAspect<ITeamAspect>();
            if (teamAspect != null)
            {
                teamAspect.OnTeamChanged -= OnTeamChanged;
            }

            var receiveAffector = Owner.GetActiveAspect<IReceiveAffectorAspect>();
            if (receiveAffector != null)
            {
                receiveAffector.OnAddAffector -= OnAddAffector;
                receiveAffector.OnRemoveAffector -= OnRemoveAffector;
            }

            // Drops every subscriber so a released aspect no longer calls out.
            OnChangeFxTransforms = null;
            OnBeforeChangeVisual = null;
            OnBeforeCreateSomeVisual = null;
            OnBeforeDestroySomeVisual = null;
            OnChangeVisual = null;
            OnCreateSomeVisual = null;
            OnDestroySomeVisual = null;
        }

        private void OnChangeHideVisual(bool isHide)
        {
            Owner.VisualRootTransform.Fader.Hide = isHide;
        }

        private void OnAddAffector(IAffector affector)
        {
            var config = affector.Config;

            if (config.EffectOption != null)
            {
                // The colour effect is applied only when the affector config carries one.
                Owner.VisualRootTransform.Fader.SetColorShiftedEffect(config.EffectOption);
            }


            if (config.VisualParts != null && config.VisualParts.Length>0)
            {
                foreach (var origPart in config.VisualParts)
                {
                    //партс потенциально перезаписанный, может находиться в оконфиге эффекта, являющимся фьюони
                    VisualPartBaseConfig part = Owner.GetOverrideForObject(origPart);
                    // AddVisualPart is virtual; in the base it only logs an error.
                    AddVisualPart(part);
                }

            }


        }

        private void OnRemoveAffector(IAffector affector)
        {
            var config = affector.Config;

            Owner.VisualRootTransform.Fader.StopColorShiftedEffect(config.EffectOption);

            if (config.VisualParts != null && config.VisualParts.Length > 0)
            {
                foreach (var origPart in config.VisualParts)
                {
                    VisualPartBaseConfig part = Owner.GetOverrideForObject(origPart);
                    // Both removal hooks are called for each part; a subclass decides which
                    // applies to its visual.
                    RemoveVisualPart(part);
                    RemoveDetachedVisualPart(part);
                }
            }
        }

        protected virtual void OnTeamChanged(Team team, IGameObject unit)
        {
            UpdateVisibility();
            ChangeColorByTeam(team, unit);
            Owner.VisualRootTransform.Fader.Update(true);
        }

        private void ChangeColorByTeam(Team team, IGameObject element)
        {
            // Stays true when there is no current user, so the colour is picked as for the local
            // owner.
            bool isLocalUserIsOwner = true;

            var lUser = Game.Data.Users.GetCurrent();
            if (lUser != null) {
                // The owner counts as local when its UserId equals the current user's in-game
                // unique id.
                isLocalUserIsOwner = Owner.UserId.Equals(Game.Data.Users.GetCurrent().InGameUserModel.UniqueId);
            }
            else {
                Debug.Log("Либо мы играем тутор, либо это реализовывал мудак. Разберитесь!");
            }
            // The hue shift depends on the team and on whether the local user owns the object.
            Vector3 colorShift = Core.FogOfWar.Faders.ColorShift.GetColorShift(team, isLocalUserIsOwner);
            Owner.VisualRootTransform.Fader.HueShift = colorShift;
        }

        protected void OnFogVisibleChanged(bool visible)
        {
            UpdateVisibility();
        }

        protected void OnInVisibleChanged(bool visible)
        {
            UpdateVisibility();
        }

        protected virtual void UpdateVisibility()
        {
            IFogOfWarActorAspect fogActor = Owner.GetActiveAspect<IFogOfWarActorAspect>();

            // The fade state is set from two inputs: whether the owner is an ally of the local
            // user, and whether the fog actor is faded.
            Owner.VisualRootTransform.Fader.UpdateFadeState(Owner.IsAllyForLocalUser(), fogActor.IsFaded());
        }
        protected void CreateVisualObjects(GameObject[] objectsForInstantiate)
        {
            // An empty array returns without raising any events.
            if (objectsForInstantiate.Length<=0) return;

            OnBeforeChangeVisual?.Invoke();
            OnBeforeCreateSomeVisual?.Invoke();
            foreach (var objectForInstantiate in objectsForInstantiate)
            {
                if (objectForInstantiate == null)
                {
                    // Missing prefabs are logged and skipped, and the remaining entries are still
                    // spawned.
                    Debug.LogErrorVisuals("You has missed visual prefab!!!");
                    continue;
                }

                // Each prefab is spawned at this aspect's pose, parented to the visual root and
                // tracked so it can be returned later.
                IVisualObject go = Game.GameObjectFactory.CreateObject(transform.position, transform.rotation, objectForInstantiate);
                Owner.VisualRootTransform.AddChild(go);
                CreatedObjects.Add(go);
            }

            OnChangeVisual?.Invoke();
            OnCreateSomeVisual?.Invoke();
        }

        protected void SendToCacheCreatedObjects()
        {
            // Nothing created means no events are raised.
            if (CreatedObjects.Count <= 0) return;
            OnBeforeChangeVisual?.Invoke();
            OnBeforeDestroySomeVisual?.Invoke();
            foreach (var createdObject in CreatedObjects)
            {
                // Detached from the visual root before caching, so a cached object is not left
                // under this owner.
                createdObject.Parent = null;
                Game.GameObjectFactory.SendToCache(createdObject);
            }

            // Clearing the list makes a repeat call a no-op.
            CreatedObjects.Clear();
            OnChangeVisual?.Invoke();
            OnDestroySomeVisual?.Invoke();
        }
    }
}

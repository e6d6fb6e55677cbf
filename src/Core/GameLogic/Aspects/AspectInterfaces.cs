/*
 * Contracts for unit aspects: special animations, auras, fog-of-war victim reveal, effects, gun
 * visuals, minimap indicators, sounds, user UI and visuals, plus an enum for where particles
 * spawn. Every interface here extends both IAspect and IReleasable, so each aspect also has
 * Release. Many expose callbacks as settable Action properties. Assigning one with = replaces any
 * handler already stored, while += adds to it.
 */
using System;

namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Stop and Break each have a form with a SimpleAnimationsSet argument, which names the set to
    /// act on, and a form without one.
    /// </summary>
    public interface IAnimationSpecialAspect : Core.Shared.GameLogic.Aspects.IAspect, IReleasable
    {
        void PlaySpecialAnimation(Core.Visual.Animations.SimpleAnimationsSet animationsSet);

        void StopSpecialAnimation();

        void StopSpecialAnimation(Core.Visual.Animations.SimpleAnimationsSet animationsSet);

        void BreakSpecialAnimation();

        void BreakSpecialAnimation(Core.Visual.Animations.SimpleAnimationsSet animationsSet);
    }

    public interface IAuraAspect : Core.Shared.GameLogic.Aspects.IAspect, IReleasable
    {
        /// <summary>
        /// Both add methods take the same affector, caster and context; the enter and exit
        /// callbacks receive the game object concerned.
        /// </summary>
        void AddInAuraAffector(Core.Shared.GameLogic.GameObjects.AffectorConfig affector, Core.Shared.GameLogic.GameObjects.IGameObject affectorCaster, Core.Shared.GameLogic.GameObjects.ProcessContext context);

        void AddUpdatableAffector(Core.Shared.GameLogic.GameObjects.AffectorConfig affector, Core.Shared.GameLogic.GameObjects.IGameObject affectorCaster, Core.Shared.GameLogic.GameObjects.ProcessContext context);

        Action<Core.Shared.GameLogic.GameObjects.IGameObject> OnObjectEnterAura { get; set; }

        Action<Core.Shared.GameLogic.GameObjects.IGameObject> OnObjectExitAura { get; set; }
    }

    public interface IFogOfWarVictimRevealerAspect : Core.Shared.GameLogic.Aspects.IAspect, IReleasable
    {
        void ShowVictim(Core.Shared.GameLogic.GameObjects.IGameObject target, float time);
    }

    public interface IFxShowerAspect : Core.Shared.GameLogic.Aspects.IAspect, IReleasable
    {
        /// <summary>
        /// DisposeFx takes the same ParticleConfig type, so a shown effect is disposed by its
        /// config.
        /// </summary>
        void ShowFx(Core.Shared.Visual.Particles.ParticleConfig particleConfig, bool restart = false);

        void DisposeFx(Core.Shared.Visual.Particles.ParticleConfig particleConfig);
    }

    public interface IGunVisualAspect : Core.Shared.GameLogic.Aspects.IAspect, IReleasable
    {
        Action OnChangeActiveGun { get; set; }

        global::Shared.Core.PlayerGuns.GunAnimationSnatchType ActiveGunSnatchType { get; }

        bool SwitchOffVisualWeapon { get; set; }
    }

    public interface IMinimapIndicatorAspect : Core.Shared.GameLogic.Aspects.IAspect, IReleasable
    {
        /// <summary>
        /// The constraint lets any indicator type derived from UIMiniMapIndicator be wrapped in the
        /// movable indicator passed here.
        /// </summary>
        void SetIndicator<T>(Assets.Scripts.UI.MiniMap.Indicators.UIMiniMapMovableIndicator<T> indicator) where T : Assets.Scripts.UI.MiniMap.Indicators.UIMiniMapIndicator;
    }

    public interface ISoundEffectAspect : Core.Shared.GameLogic.Aspects.IAspect, IReleasable
    {
        void PlayCustomAudioClip(string id);
    }

    public interface IUserUIAspect : Core.Shared.GameLogic.Aspects.IAspect, IReleasable
    {
        Action OnUIChanged { get; set; }

        void ForceUpdateEquipUi();

        /// <summary>
        /// SilenceModificator is a CombineBoolValue rather than a bool, so how several inputs
        /// combine is decided by that type.
        /// </summary>
        Core.Shared.CombineValue.CombineBoolValue SilenceModificator { get; set; }
    }

    public interface IVisualAspect : Core.Shared.GameLogic.Aspects.IAspect, Core.Shared.GameLogic.Aspects.ISwitchAspectRealization, Core.Visual.IVisualPartReceiver, IReleasable
    {
        /// <summary>
        /// The callbacks come in before and after pairs for changing, creating and destroying
        /// visuals, plus one for changed effect transforms.
        /// </summary>
        Action OnChangeFxTransforms { get; set; }

        Action OnBeforeChangeVisual { get; set; }

        Action OnBeforeCreateSomeVisual { get; set; }

        Action OnBeforeDestroySomeVisual { get; set; }

        Action OnChangeVisual { get; set; }

        Action OnCreateSomeVisual { get; set; }

        Action OnDestroySomeVisual { get; set; }

        /// <summary>
        /// HideVisual is a CombineBoolValue, while IsSemiTransparent is a plain settable bool.
        /// </summary>
        Core.Shared.CombineValue.CombineBoolValue HideVisual { get; set; }

        bool IsSemiTransparent { get; set; }

        Core.Visual.IVisualTransform DetachVisual();

        Core.Shared.GameLogic.Aspects.Configs.UnitVisualAspectConfig GetUnitVisualIfExist();

        void ResetTransparency();
    }

    public interface IWaterLossModificator : Core.Shared.GameLogic.Aspects.IAspect, IReleasable
    {
        AddWaterLossModificatorAspectConfig GetWaterLossConfig();
    }

    public enum SpawnParticleType
    {
        InObject = 0,
        OnGround = 1,
    }
}

/*
 * Holds a networked on/off flag for a scene object and reports each change through
 * OnChangeActivate. InitializeSerializableVariables registers the flag for sync and hooks its
 * change event. AllAspectsStarted reports the current value once, so listeners that subscribed
 * after the initial value was set still receive it.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.GameObjects;
using Shared.UnityHelpers.NetworkExtension;

namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// Per-instance settings filled in on the scene object: a capture point, a team and an
    /// inversion flag.
    /// </summary>
    [Serializable]
    public class ActivatedAspectSceneConfig
    {
        [SerializeField] public CapturablePointAspect CapturableObject;
        [SerializeField] public Team ByTeam;
        [SerializeField] public bool InvertActivation;
    }

    [NetworkAspectProcessor(GameObjectType.SceneObject)]
    public class ActivatedAspect : BaseNetworkAspect, IActivatedAspect
    {
        public ActivatedAspectSceneConfig SceneConfig;

        /// <summary>
        /// Starts false. Being readonly, the instance registered for sync and subscribed to is
        /// never replaced.
        /// </summary>
        private readonly SerializableBool isActivated = new SerializableBool(false);

        #region Properties

        public ActivatedAspectConfig Config => GetConfig<ActivatedAspectConfig>();
        public Action<bool> OnChangeActivate { get; set; }
        public bool IsActivated => isActivated.CurrentValue;

        #endregion
        
        public override void AllAspectsStarted()
        {
            IsActivateOnOnChange(isActivated.CurrentValue);
        }

        public override void InitializeSerializableVariables()
        {
            AddNewVariable(isActivated);
            isActivated.OnChangeValue += IsActivateOnOnChange;
        }

        private void IsActivateOnOnChange(bool value)
        {
            OnChangeActivate?.Invoke(value);
        }

        public override void Release()
        {
        }
    }
}

/*
 * Networked capture strength for units, projectiles and auras. CaptureValue is a synced complex
 * float that starts from the config's CaptureCoefficient once all aspects have started, and
 * CaptureCoefficient reports its current value.
 */
using Core.Aspects.Configs.CaptureConfigs;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Aspects.CaptureAspects
{
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Projectile, GameObjectType.Aura)]
    public class CapturerAspect : BaseNetworkAspect, ICapturerAspect
    {
        public ComplexFloatValue CaptureValue = new ComplexFloatValue(0f, true, null);

        public CapturerAspect()
        {
        }

        #region ICapturerAspect Members

        public float CaptureCoefficient
        {
            get { return CaptureValue.CurrentValue; }
        }

        private CapturerAspectConfig Config
        {
            get { return GetConfig<CapturerAspectConfig>(); }
        }

        #endregion

        public override void AllAspectsStarted()
        {
            // Tied to the owner's UserId; until this runs, CaptureCoefficient returns the 0 given
            // at construction.
            CaptureValue.InitializeValue(Config.CaptureCoefficient, Owner.UserId);
        }

        public override void InitializeSerializableVariables()
        {
            AddNewVariable(CaptureValue);
        }

        public override void StartAspect()
        {
        }

        public override void Release()
        {
            // Releases CaptureValue, which was registered for syncing in
            // InitializeSerializableVariables.
            CaptureValue.Release();
        }
    }
}

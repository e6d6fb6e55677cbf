/*
 * Keeps a synchronized target id for a projectile object and drives an attack particle effect from
 * it. StartAspect creates the effect under the owner's visual root, stops it and resets the target
 * to 0. InitializeSerializableVariables registers the target variable and its change handler.
 * Every later change to that value, including one arriving through the base serializer,
 * re-resolves Target and plays or stops the effect. Update then turns the effect each frame toward
 * the target's attack point.
 */
using Core.GameLogic;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;
using UnityEngine.Networking;
using Core.Visual.Particles;
using Shared.UnityHelpers.NetworkExtension;

namespace Core.Shared.GameLogic.GameObjects
{
    [NetworkAspectProcessor(GameObjectType.Projectile)]
    public partial class SwarmAspect : BaseNetworkAspect, ISwarmAspect
    {
        private Vector3 currectOffset;

        private static global::Core.Shared.GameLogic.DataContainers.GameDataContainer Data => global::Core.Client.Game.Data;

        private const float THINK_TIMEOUT_BASE = 1.50f;
        private const float THINK_TIMEOUT_RANGE = 1f;
        private const float OFFSET_SELF_TARGET_WEIGHT = 0.5f;
        private const float OFFSET_MIN_DELTA = 0.5f;

        private readonly SerializableUint target = new SerializableUint();
        private UpdateTimeout thinkTimeout;
        private UpdateTimeout damageTimeout;
        private IParticleObject attackEffect;

        public SwarmAspect()
        {
            currectOffset = Vector3.zero;
        }

        public SwarmAspectConfig Config => GetConfig<SwarmAspectConfig>();


        private void OnChangeValue(uint val)
        {
            // A value of 0 means no target, and any other id is looked up in the mode's object
            // container; the effect plays only when that lookup returns an object, so an unknown
            // id also stops it.
            this.Target = val == 0 ? (IGameObject) null : Data.ModeData.ObjectsContainer.GetObject(val);

            if (Target != null)
            {
                attackEffect?.Play();
            }
            else
            {
                attackEffect?.Stop();
            }
        }

        public IGameObject Target { get; private set; }

        public bool HasTarget => !(Target == null);

        private IGameObject OwnerUnit { get; set; }

        
        /// <summary>
        /// Reads Target with no null check, so callers test HasTarget first, as Update does.
        /// </summary>
        public Vector3 TargetAttackPosition => Target.Position + Config.TargetAttackOffset;

        public override void StartAspect()
        {
            attackEffect = Config.TargetAttackEffect.SimpleCreateParticleObject(Owner.VisualRootTransform, -1, null);
            attackEffect?.Stop();
            target.CurrentValue = 0;
            // Adds up to half a second either way to the base: Random.value in 0..1 gives 1.0 to
            // 2.0 seconds, e.g. 0.8 gives 1.5 + 0.3 = 1.8.
            thinkTimeout = new UpdateTimeout(THINK_TIMEOUT_BASE + (Random.value - 0.5f) * THINK_TIMEOUT_RANGE);
            thinkTimeout.End();
            damageTimeout = new UpdateTimeout(Config.DamagePerioad);
        }

        public override void InitializeSerializableVariables()
        {
            AddNewVariable(target);
            // The handler is attached after registration, so it runs on every value change from
            // then on.
            target.OnChangeValue += OnChangeValue;
        }

        public override void Release()
        {
            attackEffect?.Destroy();
        }

        public void Update()
        {
            if (HasTarget && attackEffect != null)
            {
                attackEffect.transform.rotation = Quaternion.LookRotation(TargetAttackPosition - Owner.Position);
            }
        }

        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            var dirty = false;
            // Writes only what the base writes; the target travels through the variable registered
            // in InitializeSerializableVariables.
            dirty |= base.OnSerialize(writer, forceAll);

            return dirty;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }
    }
}

/*
 * Builds a physics collider on the owning object from its config, can add a Rigidbody, and keeps
 * the collider's enabled flag, trigger flag and radius in step with three network-synced values.
 * InitializeSerializableVariables must run first, so that it registers those values and hooks
 * their change handlers. AllAspectsStarted then sets the radius from config and calls
 * InitializeElements, which creates the collider. A state or trigger change that arrives while
 * Collider is still null only sets a pending flag, and InitializeElements reads that flag to
 * choose between the synced value and the config default. Release destroys the collider and
 * releases the radius value.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameObjects;
using Shared.UnityHelpers.NetworkExtension;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Aspects.CollidableObjects
{
    [NetworkAspectProcessor(
        GameObjectType.Unit,
        GameObjectType.Tower,
        GameObjectType.Aura,
        GameObjectType.Projectile
    )]
    public class CollidableObjectAspect : BaseNetworkAspect, ICollidableObjectAspect
    {
        /// <summary>
        /// Holds the Rigidbody this aspect added or took over; it is set back to null when the
        /// config turns the Rigidbody off.
        /// </summary>
        private Rigidbody selfRigidbody;

        /// <summary>
        /// Stays at 1 until AllAspectsStarted initializes it from Config.RadiusData, so
        /// GenerateCollider must not run before that.
        /// </summary>
        private ComplexFloatValue radiusValue = new ComplexFloatValue(1, true);
        private readonly SerializableBool state = new SerializableBool(false, true);
        private readonly SerializableBool isTrigger = new SerializableBool(false, true);
        /// <summary>
        /// Set only while Collider is null; it tells InitializeElements to apply State instead of
        /// leaving the new collider enabled, as AddComponent creates it.
        /// </summary>
        private bool hasPendingState;
        /// <summary>
        /// Same as hasPendingState for the trigger flag; without it, InitializeElements uses
        /// Config.IsTrigger.
        /// </summary>
        private bool hasPendingTrigger;

        private CollidableObjectAspectConfig Config
        {
            get { return GetConfig<CollidableObjectAspectConfig>(); }
        }

        /// <summary>
        /// Null before InitializeElements and again after Release.
        /// </summary>
        public Collider Collider { get; private set; }

        public Rigidbody Rigidbody
        {
            get { return selfRigidbody; }
        }

        public bool State
        {
            get { return state.CurrentValue; }
            private set { state.CurrentValue = value; }
        }

        public bool IsTrigger
        {
            get { return isTrigger.CurrentValue; }
            private set { isTrigger.CurrentValue = value; }
        }

        /// <summary>
        /// Invoked on every synced state change, even while no collider exists yet.
        /// </summary>
        public Action<bool> OnStateChanged { get; set; }

        public override void InitializeSerializableVariables()
        {
            // Handlers are attached right after registration so later synced changes reach the
            // collider; changes made before the collider exists are kept and applied once the
            // collider is created.
            AddNewVariable(state);
            state.OnChangeValue += OnStateValueChanged;

            AddNewVariable(isTrigger);
            isTrigger.OnChangeValue += OnTriggerStateChanged;

            AddNewVariable(radiusValue);
            radiusValue.OnChangeValue += OnColliderRadiusChanged;
        }

        public override void AllAspectsStarted()
        {
            // Writes the inspector Radius into the shared RadiusData as its base, so the synced
            // radius starts from it. For example, Radius 0.5 gives a sphere of radius 0.5 unless a
            // synced change overrides it.
            Config.RadiusData.BaseValue = Config.Radius;
            radiusValue.InitializeValue(Config.RadiusData, Owner.UserId);

            // Must come after the radius is initialized, because GenerateCollider reads
            // radiusValue.CurrentValue for capsule and sphere colliders.
            InitializeElements();
        }

        /// <summary>
        /// Each call adds a new collider component and points Collider at it, then sets up or
        /// removes the Rigidbody according to IsNeedUseRigidbody.
        /// </summary>
        public void InitializeElements()
        {
            Collider = GenerateCollider();
            // Example: if isTrigger was synced to true before the collider existed, the collider
            // becomes a trigger even when Config.IsTrigger is false.
            Collider.isTrigger = hasPendingTrigger ? IsTrigger : Config.IsTrigger;
            if (hasPendingState)
            {
                Collider.enabled = State;
            }

            if (Config.IsNeedUseRigidbody == true)
            {
                Rigidbody newRigidbody = gameObject.GetComponent<Rigidbody>();
                if (newRigidbody != null && newRigidbody != selfRigidbody)
                {
                    // Reports a Rigidbody already on the object that is not the one this aspect
                    // holds; the code still takes that body over below.
                    Debug.LogErrorCollisions("Кто-то добавил ригидбоди обьекту не через аспект! обьект: " + name);
                }
                
                selfRigidbody = newRigidbody;
                if (selfRigidbody == null)
                {
                    // A Rigidbody is added only when the object has none.
                    selfRigidbody = gameObject.AddComponent<Rigidbody>();
                }
                selfRigidbody.mass = Config.Mass;
                selfRigidbody.useGravity = Config.UseGravity;
                selfRigidbody.isKinematic = Config.IsKinematic;
                if (Config.FreezeRotation == true)
                {
                    // Only ever sets freezeRotation to true; when the option is off, a Rigidbody
                    // taken over from the object keeps its own setting.
                    selfRigidbody.freezeRotation = true;
                }
            }
            else if (selfRigidbody != null)
            {
                // When the config does not want a Rigidbody, only the one this aspect holds is
                // destroyed.
                Destroy(selfRigidbody);
                selfRigidbody = null;
            }
        }

        /// <summary>
        /// Subscribers are notified before the collider is touched, whether or not the collider
        /// exists yet.
        /// </summary>
        private void OnStateValueChanged(bool value)
        {
            OnStateChanged?.Invoke(value);
            if (Collider != null)
            {
                Collider.enabled = value;
            }
            else
            {
                hasPendingState = true;
            }
        }

        private void OnTriggerStateChanged(bool value)
        {
            if (Collider != null)
            {
                Collider.isTrigger = value;
            }
            else
            {
                hasPendingTrigger = true;
            }
        }

        /// <summary>
        /// Only sphere and capsule colliders take the radius; box and mesh colliders ignore it. No
        /// pending flag is needed, because GenerateCollider reads the current radius when it builds
        /// the collider.
        /// </summary>
        private void OnColliderRadiusChanged(float value)
        {
            if (Collider != null)
            {
                SphereCollider sphere = Collider as SphereCollider;
                if (sphere != null)
                {
                    sphere.radius = value;
                }
                else
                {
                    CapsuleCollider capsule = Collider as CapsuleCollider;
                    if (capsule != null)
                    {
                        capsule.radius = value;
                    }
                }
            }
        }

        /// <summary>
        /// Box, capsule and sphere colliders take Center from config, while the mesh collider uses
        /// only MeshOfCollider. An unknown type logs an error and returns null.
        /// </summary>
        private Collider GenerateCollider()
        {
            switch (Config.ColliderType)
            {
                case CollidersTypes.BoxCollider:
                    BoxCollider box = gameObject.AddComponent<BoxCollider>();
                    box.center = Config.Center;
                    box.size = Config.Size;
                    return box;
                case CollidersTypes.CapsuleCollider:
                    CapsuleCollider capsule = gameObject.AddComponent<CapsuleCollider>();
                    capsule.center = Config.Center;
                    // Uses the synced radius rather than Config.Radius, so a value changed before
                    // creation is kept.
                    capsule.radius = radiusValue.CurrentValue;
                    capsule.height = Config.Height;
                    return capsule;
                case CollidersTypes.SphereCollider:
                    SphereCollider sphere = gameObject.AddComponent<SphereCollider>();
                    sphere.center = Config.Center;
                    sphere.radius = radiusValue.CurrentValue;
                    return sphere;
                case CollidersTypes.MeshCollider:
                    MeshCollider mesh = gameObject.AddComponent<MeshCollider>();
                    mesh.sharedMesh = Config.MeshOfCollider;
                    return mesh;
                default:
                    Debug.LogError(string.Format("Can't create collider for gameobject {0}!", ((IMonoBehaviour) Owner).gameObject.name));
                    return null;
            }
        }

        /// <summary>
        /// Destroys only the collider; a Rigidbody set up by this aspect is left on the object.
        /// </summary>
        public override void Release()
        {
            if (Collider != null)
            {
                Destroy(Collider);
                Collider = null;
            }

            radiusValue.Release();
        }

        #region NetworkFields

        #region Network Implemintation

        private void UNetVersion()
        {
        }

        /// <summary>
        /// Adds no fields of its own; it returns the base class's dirty flag unchanged.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool isDirty = false;
            isDirty |= base.OnSerialize(writer, forceAll);

            return isDirty;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }
        #endregion
        #endregion
    }
}

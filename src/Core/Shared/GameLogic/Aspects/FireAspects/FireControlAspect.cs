/*
 * Manages a unit's or tower's guns and targeting. It builds gun objects from the equipment
 * aspect's gun models, tracks one active gun, a firing flag, a current target and a set of
 * candidate targets, and every frame passes the active gun a fire permission and the owner's
 * facing. The server pushes state to clients with the CallRpc* methods, which write a message
 * header, a per-method id, the object's netId and the arguments. On clients, the static InvokeRpc*
 * handlers, mapped to those ids in the static constructor, unpack the arguments and call the
 * private Rpc* methods. Gun indices in every message are positions in the guns list, so server and
 * client must build that list in the same order.
 */
using System;
using System.Collections.Generic;
using Core.Configs;
using Core.Configs.FireConfigs;
using Core.GameLogic.Guns;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.ControlAspects;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using Shared.Models;
using Shared.UnityHelpers.Collections;
using Unity;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Aspects.FireAspects
{
    /// <summary>
    /// Marks the aspect for handling on unit and tower objects; it implements IFireControlAspect
    /// over the shared network aspect base.
    /// </summary>
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Tower)]
    public class FireControlAspect : BaseNetworkAspect, IFireControlAspect
    {
        /// <summary>
        /// Resolves facing in three steps: a face-direction aspect if active, else the movement
        /// aspect's MovementDirection, else the transform's forward axis. Update passes it to the
        /// gun, and IsAbleFireToTarget measures the aim angle against it.
        /// </summary>
        private Vector3 FaceDirection
        {
            get {
                var faceDirectionAspect = Owner.GetActiveAspect<IFaceDirectionAspect>();
                if (faceDirectionAspect == null)
                {
                    var movementAspect = Owner.GetActiveAspect<IMovableAspect>();
                    // The null-coalescing fallback applies only when no movable aspect is active.
                    return movementAspect?.MovementDirection ?? gameObject.transform.forward;
                }

                return faceDirectionAspect.FaceDirection;
            }
        }

        #region VARIABLES

        public Action<bool> OnFireStateChanged { get; set; }
        /// <summary>
        /// Starts at 1 and is only registered for serialization here; this class never reads it.
        /// </summary>
        public ComplexFloatValue DamageModificator { get; } = new ComplexFloatValue(1f);
        public ComplexBoolValue IsAbleRotationAndFiringModificator { get; } = new ComplexBoolValue(true);
        public ComplexBoolValue IsAbleSearchTargetModificator { get; } = new ComplexBoolValue(true);
        public ComplexBoolValue IsAbleFiringModificator { get; } = new ComplexBoolValue(true);
        public ComplexBoolValue ReloadingInBackpack { get; } = new ComplexBoolValue(false);
        public IGun ActiveGun { get; private set; }
        public Action<IGun> OnChangeActiveGun { get; set; }
        public Action<FirePhase> OnFirePhaseChanged { get; set; }
        /// <summary>
        /// Every assignment raises OnFireStateChanged, even when the value is unchanged, so
        /// listeners may see repeated notifications.
        /// </summary>
        public bool IsFiring { get => isFiring;
            private set {
                isFiring = value;
                OnFireStateChanged?.Invoke(value);
            }   
        }
        public Action<INetworkGameObject> OnChangeActiveTarget { get; set; }
        /// <summary>
        /// Ignores assignment of the same target. Otherwise it moves the OnDestroy subscription
        /// from the old target to the new one, resets lastAutoAimTime to 0 for a non-null target,
        /// and raises OnChangeActiveTarget, including when the new value is null.
        /// </summary>
        public INetworkGameObject CurrentActiveTarget { get => activeTarget;
            set
            {
                if (Equals(activeTarget, value))
                    return;
                
                if (activeTarget != null)
                    activeTarget.OnDestroy -= OnActiveTargetDestroy;
                    
                activeTarget = value;
                    
                if (activeTarget != null)
                    activeTarget.OnDestroy += OnActiveTargetDestroy;

                if (activeTarget != null)
                    lastAutoAimTime = 0;
                    
                OnChangeActiveTarget?.Invoke(activeTarget);
            }
        }
        
        public void SetCurrentActiveTarget(INetworkGameObject target)
        {
            CurrentActiveTarget = target;
        }
        
        /// <summary>
        /// Entries added by ReadTargets carry an OnTargetDestroy subscription, which ClearTargets
        /// and OnTargetDestroy remove.
        /// </summary>
        public QueuedHashSet<INetworkGameObject> Targets { get; set; } = new QueuedHashSet<INetworkGameObject>();

        #endregion

        private FireControlAspectConfig Config => GetConfig<FireControlAspectConfig>();

        #region EVENTS

        /// <summary>
        /// Clears the backing field directly rather than through CurrentActiveTarget, so
        /// OnChangeActiveTarget is not raised and lastAutoAimTime is left unchanged. It also
        /// unsubscribes itself from the destroyed object.
        /// </summary>
        private void OnActiveTargetDestroy(IGameObject target)
        {
            target.OnDestroy -= OnActiveTargetDestroy;
            activeTarget = null;
        }
            
        private void OnFiringImputChange(bool value)
        {
            if (!IsAbleFiringModificator.CurrentValue)
                return;
        }
            
        private void OnMoveImputChange(bool value) { }
            
        private void StartFiring()
        {
            IsFiring = true;
        }
        private void StopFiring()
        {
            IsFiring = false;
        }

        #endregion

        #region GUNS

        private readonly List<IGun> guns = new List<IGun>();
        public List<IGun> Guns => guns;
        private uint lastTargetNetworkId;

        /// <summary>
        /// Searches linearly and returns the index of the first gun whose GunModel.GunId equals
        /// gunId, or -1 if there is none. For example, with ids "a" and "b" in that order, "b"
        /// gives 1.
        /// </summary>
        public int GetGunIndex(string gunId)
        {
            var index = 0;
            foreach (var gun in guns)
            {
                if (gun.GunModel.GunId.Equals(gunId))
                    return index;
                index++;
            }

            return -1;
        }

        public int GetGunsCount()
        {
            return guns.Count;
        }

        /// <summary>
        /// Returns null instead of throwing when the index is at or past the end of the list.
        /// </summary>
        public IGun GetGunWithIndex(int index)
        {
            return index < guns.Count ? guns[index] : null;
        }

        #endregion

        /// <summary>
        /// Drops any targets left over, together with their destroy subscriptions.
        /// </summary>
        public override void StartAspect()
        {
            ClearTargets();
        }

        public override void AllAspectsStarted()
        {
            // Guns are built first, so the SetActiveGun(0) call inside InitializeGuns has a
            // populated list to choose from.
            InitializeGuns();

            // Each flag takes its configured value and the owner's user id.
            IsAbleFiringModificator.InitializeValue(Config.IsAbleFiringModificator, Owner.UserId);
            IsAbleRotationAndFiringModificator.InitializeValue(Config.IsAbleRotationAndFiringModificator, Owner.UserId);
            IsAbleSearchTargetModificator.InitializeValue(Config.IsAbleSearchTargetModificator, Owner.UserId);
            ReloadingInBackpack.InitializeValue(Config.ReloadingInBackpack, Owner.UserId);
            ReloadingInBackpack.OnChangeValue += OnChangeReloadingInBackpack;

            // The control aspect is optional. Without it, no input handlers are attached.
            var userInput = Owner.GetActiveAspect<IControlAspect>();
            if (userInput != null)
            {
                userInput.OnChangeFireInput += OnFiringImputChange;
                userInput.OnChangeMoveInput += OnMoveImputChange;
                // Applies the input state current at startup, because the change event only
                // reports later changes.
                OnFiringImputChange(userInput.HasFireInput);
            }
        }

        /// <summary>
        /// Tears down what AllAspectsStarted set up and unhooks the input handlers.
        /// </summary>
        public override void Release()
        {
            // Reselects gun 0, which raises OnChangeActiveGun, before the list is cleared. With no
            // guns it only logs an error. ActiveGun keeps its reference after the clear.
            SetActiveGun(0);
            guns.Clear();
                
            IsAbleFiringModificator.Release();
            IsAbleRotationAndFiringModificator.Release();
            IsAbleSearchTargetModificator.Release();
            ReloadingInBackpack.Release();

            var userInput = Owner.GetActiveAspect<IControlAspect>();
            if (userInput != null)
            {
                userInput.OnChangeFireInput -= OnFiringImputChange;
                userInput.OnChangeMoveInput -= OnMoveImputChange;
            }
        }

        /// <summary>
        /// Registers the damage multiplier and the four flags as serializable variables. It also
        /// hooks the two ability flags so that disabling either one stops firing.
        /// </summary>
        public override void InitializeSerializableVariables()
        {
            AddNewVariable(DamageModificator);
            
            AddNewVariable(IsAbleRotationAndFiringModificator);
            AddNewVariable(IsAbleSearchTargetModificator);
            AddNewVariable(IsAbleFiringModificator);
            AddNewVariable(ReloadingInBackpack);

            IsAbleFiringModificator.OnChangeValue += OnChangeIsAbleFiring;
            IsAbleRotationAndFiringModificator.OnChangeValue += OnChangeIsAbleRotationAndFiring;
        }

        /// <summary>
        /// Turning the flag off forces IsFiring to false. Turning it back on does not restart
        /// firing; that needs StartFiring from RpcSyncIsFiring or from deserialization.
        /// </summary>
        private void OnChangeIsAbleFiring(bool value)
        {
            if (!value)
                StopFiring();
        }
        
        /// <summary>
        /// Same rule as OnChangeIsAbleFiring, applied to the combined rotation-and-firing flag.
        /// </summary>
        private void OnChangeIsAbleRotationAndFiring(bool value)
        {
            if (!value)
                StopFiring();
        }

        private void OnChangeReloadingInBackpack(bool value)
        {
        }

        /// <summary>
        /// Reads data only for the initial state. It reads, in order, a byte gun index, a firing
        /// flag, an Int32 target count and that many UInt32 netIds, so the writing side must emit
        /// the same sequence.
        /// </summary>
        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            if (isInitialState)
            {
                // Guns are built without the default selection, so the active gun is set exactly
                // once, from the received index.
                InitializeGuns(false);
                SetActiveGun(reader.ReadByte());

                // Assigning IsFiring and then calling StartFiring or StopFiring writes the same
                // value twice, so OnFireStateChanged is raised twice.
                var isFiring = reader.ReadBoolean();
                IsFiring = isFiring;
                if (!IsFiring)
                    StopFiring();
                else
                    StartFiring();

                // at the first time we can have old target list from previous session
                ReadTargets(reader);
            }
        }

        /// <summary>
        /// Replaces Targets with the objects found for the received ids. Ids with no object in the
        /// container are skipped. For example, a count of 3 with one unknown id leaves 2 targets.
        /// </summary>
        private void ReadTargets(NetworkReader reader)
        {
            ClearTargets();

            var targetsCount = reader.ReadInt32();
            for (var i = 0; i < targetsCount; i++)
            {
                var netId = reader.ReadUInt32();
                var target = Client.Game.Data.ModeData.ObjectsContainer.GetObject(netId);

                if (target == null)
                    continue;
                
                // Subscribing here lets OnTargetDestroy remove the entry once the object is
                // destroyed.
                target.OnDestroy += OnTargetDestroy;
                Targets.Add(target);
            }
        }

        /// <summary>
        /// Runs every frame and ticks the active gun with a fire permission and the current facing.
        /// </summary>
        [UsedImplicitly]
        private void Update()
        {
            // While rotation and firing are disabled, the gun is still updated each frame, but
            // with fire permission false.
            if (!IsAbleRotationAndFiringModificator.CurrentValue)
            {
                ActiveGun?.Update(false, FaceDirection);
                return;
            }
            
            if (ActiveGun != null)
                ActiveGun?.Update(IsAbleFireToTarget(), FaceDirection);
        }

        /// <summary>
        /// Checks in order: the firing flag, the firing ability flag, then the aim. With no active
        /// target the gun may fire straight along its facing. With a target, the angle between the
        /// facing and the direction to the target must be below the gun's FireAngle. For example,
        /// with FireAngle 15, a target 10° off allows firing and one 20° off does not.
        /// </summary>
        private bool IsAbleFireToTarget()
        {
            if (!isFiring)
                return false;

            if (!IsAbleFiringModificator.CurrentValue)
                return false;
            
            if (activeTarget == null)
                return true;
            
            var targetDirection = CurrentActiveTarget != null
                ? MathHelper.CalculateTargetFireDirection(Owner, CurrentActiveTarget)
                : Vector3.zero;
            
            // Vector3.Angle returns degrees between 0 and 180, so FireAngle is compared in
            // degrees.
            return Vector3.Angle(FaceDirection, targetDirection) < ActiveGun.GunConfig.FireAngle;
        }

        /// <summary>
        /// Client-side handler that applies the server's gun selection.
        /// </summary>
        [ClientRpc]
        private void RpcSyncSelectedWeapon(byte gunIndex)
        {
            SetActiveGun(gunIndex);
        }

        /// <summary>
        /// An index past the end of the list is logged and leaves the selection as it was. A valid
        /// index updates activeGunIndex and ActiveGun and raises OnChangeActiveGun, even when the
        /// same gun is selected again.
        /// </summary>
        public void SetActiveGun(byte gunIndex)
        {
            if (guns.Count <= gunIndex)
            {
                Debug.LogError($"Trying to set gun with incorrect id {gunIndex}");
                return;
            }
            
            activeGunIndex = gunIndex;
            ActiveGun = guns[gunIndex];
            OnChangeActiveGun?.Invoke(ActiveGun);
        }
        
        /// <summary>
        /// Rebuilds the list from scratch. When the equipment aspect is missing or returns no list,
        /// it logs an error and leaves the list empty. Each model's Prototype selects a GunConfig
        /// that creates the gun, so list positions follow the order of the models. Those positions
        /// are the byte indices used in every RPC.
        /// </summary>
        private void InitializeGuns(bool setActiveGun = true)
        {
            guns.Clear();

            var EquipmentAspect = Owner.GetActiveAspect<IEquipmentAspect>();
            var gunsModels = EquipmentAspect?.GetGuns();

            if (gunsModels == null)
            {
                Debug.LogError("Users guns are empty! or missed IEquipmentAspect. object: " + gameObject.name);
                return;
            }
            
            foreach (var gunModel in gunsModels)
            {
                var gunPrototype = gunModel.Prototype;
                var gunConfig = SharedSingletons.ConfigsContainer.GetConfig<GunConfig>(gunPrototype);
                var createdGun = gunConfig.Create(Owner, gunModel);
                    
                SubscribeOnGunEvents(createdGun);
                guns.Add(createdGun);
            }

            if (setActiveGun && guns.Count > 0) 
                SetActiveGun(0);
        }

        private void SubscribeOnGunEvents(IGun gun)
        {
            gun.OnFirePhaseChanged += OnNewFirePhase;
        }

        /// <summary>
        /// Forwards phase changes only from the active gun. Changes from other guns are dropped.
        /// </summary>
        private void OnNewFirePhase(IGun gun, FirePhase phase)
        {
            if (gun == ActiveGun)
                OnFirePhaseChanged?.Invoke(phase);
        }
        
        #region TARGETS
        
        /// <summary>
        /// Unsubscribes every entry before clearing, so destroyed former targets no longer call
        /// back into this aspect.
        /// </summary>
        private void ClearTargets()
        {
            foreach (var target in Targets)
                target.OnDestroy -= OnTargetDestroy;
            Targets.Clear();
        }
            
        /// <summary>
        /// Removes the destroyed object from Targets after casting it to the set's element type,
        /// and detaches the handler first.
        /// </summary>
        private void OnTargetDestroy(IGameObject target)
        {
            target.OnDestroy -= OnTargetDestroy;
            Targets.Remove(target.Cast<INetworkGameObject>());
        }

        #endregion

        /// <summary>
        /// Backing field for CurrentActiveTarget; OnActiveTargetDestroy also writes to it.
        /// </summary>
        private INetworkGameObject activeTarget;
        private byte activeGunIndex;
        private bool isFiring;
        /// <summary>
        /// Reset to 0 by the CurrentActiveTarget setter whenever a non-null target is assigned.
        /// </summary>
        private float lastAutoAimTime;
        
        #region SYNC
        
        /// <summary>
        /// Applies a phase to the indexed gun whether or not it is active. An out-of-range index is
        /// logged and ignored.
        /// </summary>
        [ClientRpc]
        private void RpcSychFirePhase(byte gunIndex, FirePhase phase)
        {
            if (gunIndex >= guns.Count)
            {
                Debug.LogError($"Cant find gun with index {gunIndex} while begin reloading!!!");
                return;
            }
                
            guns[gunIndex].SynchPhase(phase);
        }

        /// <summary>
        /// Sets the bullet count of the indexed gun with the same bounds check as RpcSychFirePhase.
        /// </summary>
        [ClientRpc]
        private void RpcSynchAmmoCount(byte gunIndex, int bulletsCount)
        {
            if (gunIndex >= guns.Count)
            {
                Debug.LogError($"Cant find gun with index {gunIndex} while begin reloading!!!");
                return;
            }

            guns[gunIndex].SetBulletsCount(bulletsCount);
        }

        /// <summary>
        /// A netId of 0 clears the target. Any other id is looked up in the client's object
        /// container and assigned through the setter, so subscriptions and events behave as
        /// described there.
        /// </summary>
        [ClientRpc]
        private void RpcSyncTargetNetworkId(uint networkId)
        {
            if (networkId == 0)
            {
                CurrentActiveTarget = null;
                return;
            }

            CurrentActiveTarget = Client.Game.Data.ModeData.ObjectsContainer.GetObject(networkId);
        }
        
        /// <summary>
        /// Replaces the entire set. A null array leaves it empty, and ids unknown to the container
        /// are dropped.
        /// </summary>
        [ClientRpc]
        private void RpcSyncTargets(uint[] networkIds)
        {
            Targets.Clear();
            if (networkIds != null)
            {
                foreach (var netId in networkIds)
                {
                    var target = Client.Game.Data.ModeData.ObjectsContainer.GetObject(netId);
                    if (target != null)
                        Targets.Add(target);
                }
            }
        }

        /// <summary>
        /// Routes the flag through StartFiring or StopFiring, so OnFireStateChanged is raised
        /// either way.
        /// </summary>
        [ClientRpc]
        private void RpcSyncIsFiring(bool value)
        {
            if (value)
                StartFiring();
            else
                StopFiring();
        }

        #endregion

        /* GENERATED */
        void UNetVersion()
        {
        }

        /// <summary>
        /// Client-side entry for RpcSyncSelectedWeapon. It refuses to run unless a client is
        /// active. The gun index arrives as a packed uint and is narrowed back to byte.
        /// </summary>
        protected static void InvokeRpcRpcSyncSelectedWeapon(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSyncSelectedWeapon called on server.");
                return;
            }

            ((FireControlAspect)obj).RpcSyncSelectedWeapon((byte) reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads the index as a packed uint and the phase as an Int32, matching how
        /// CallRpcSychFirePhase writes them.
        /// </summary>
        protected static void InvokeRpcRpcSychFirePhase(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSychFirePhase called on server.");
                return;
            }

            ((FireControlAspect) obj).RpcSychFirePhase((byte) reader.ReadPackedUInt32(), (FirePhase) reader.ReadInt32());
        }

        /// <summary>
        /// The count is sent as an unchecked uint cast and cast back to int here, so negative
        /// values round-trip: -1 travels as 4294967295 and reads back as -1.
        /// </summary>
        protected static void InvokeRpcRpcSynchAmmoCount(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSynchAmmoCount called on server.");
                return;
            }
            ((FireControlAspect) obj).RpcSynchAmmoCount((byte) reader.ReadPackedUInt32(), (int) reader.ReadPackedUInt32());
        }

        /// <summary>
        /// The netId is passed through unchanged; RpcSyncTargetNetworkId treats 0 as no target.
        /// </summary>
        protected static void InvokeRpcRpcSyncTargetNetworkId(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSyncTargetNetworkId called on server.");
                return;
            }
            ((FireControlAspect) obj).RpcSyncTargetNetworkId(reader.ReadPackedUInt32());
        }

        /// <summary>
        /// The array is read with the helper that matches the writer used in CallRpcSyncTargets.
        /// </summary>
        protected static void InvokeRpcRpcSyncTargets(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSyncTargets called on server.");
                return;
            }
            ((FireControlAspect) obj).RpcSyncTargets(GeneratedNetworkCode._ReadArrayUInt32_None(reader));
        }

        /// <summary>
        /// Client-side entry for RpcSyncIsFiring; it reads one boolean.
        /// </summary>
        protected static void InvokeRpcRpcSyncIsFiring(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSyncIsFiring called on server.");
                return;
            }
            ((FireControlAspect) obj).RpcSyncIsFiring(reader.ReadBoolean());
        }

        /// <summary>
        /// Server-only sender. The message holds a zero short, the Rpc message type, this method's
        /// id, the object's netId, then the arguments, in the same order the InvokeRpc handler
        /// reads them. It is sent on channel 0.
        /// </summary>
        public void CallRpcSyncSelectedWeapon(byte gunIndex)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcSyncSelectedWeapon called on client.");
                return;
            }

            NetworkWriter writer = new NetworkWriter();
            writer.Write((short) 0);
            writer.Write((short) MsgType.Rpc);
            writer.WritePackedUInt32((uint) kRpcRpcSyncSelectedWeapon);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            writer.WritePackedUInt32(gunIndex);
            SendRPCInternal(writer, 0, "RpcSyncSelectedWeapon");
        }

        /// <summary>
        /// The phase is written as an Int32 after the packed gun index.
        /// </summary>
        public void CallRpcSychFirePhase(byte gunIndex, FirePhase phase)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcSychFirePhase called on client.");
                return;
            }

            NetworkWriter writer = new NetworkWriter();
            writer.Write((short) 0);
            writer.Write((short) MsgType.Rpc);
            writer.WritePackedUInt32((uint) kRpcRpcSychFirePhase);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            writer.WritePackedUInt32(gunIndex);
            writer.Write((int) phase);
            SendRPCInternal(writer, 0, "RpcSychFirePhase");
        }

        /// <summary>
        /// The count is widened to uint for packed writing; see InvokeRpcRpcSynchAmmoCount for the
        /// reverse conversion.
        /// </summary>
        public void CallRpcSynchAmmoCount(byte gunIndex, int bulletsCount)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcSynchAmmoCount called on client.");
                return;
            }

            NetworkWriter writer = new NetworkWriter();
            writer.Write((short) 0);
            writer.Write((short) MsgType.Rpc);
            writer.WritePackedUInt32((uint) kRpcRpcSynchAmmoCount);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            writer.WritePackedUInt32(gunIndex);
            writer.WritePackedUInt32((uint) bulletsCount);
            SendRPCInternal(writer, 0, "RpcSynchAmmoCount");
        }

        /// <summary>
        /// Sends 0 to tell clients to clear their active target.
        /// </summary>
        public void CallRpcSyncTargetNetworkId(uint networkId)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcSyncTargetNetworkId called on client.");
                return;
            }
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short) 0);
            writer.Write((short) MsgType.Rpc);
            writer.WritePackedUInt32((uint) kRpcRpcSyncTargetNetworkId);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            writer.WritePackedUInt32(networkId);
            SendRPCInternal(writer, 0, "RpcSyncTargetNetworkId");
        }

        /// <summary>
        /// A null array is handed to the array writer as is, and RpcSyncTargets treats a null
        /// result as an empty set.
        /// </summary>
        public void CallRpcSyncTargets(uint[] networkIds)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcSyncTargets called on client.");
                return;
            }
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short) 0);
            writer.Write((short) MsgType.Rpc);
            writer.WritePackedUInt32((uint) kRpcRpcSyncTargets);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            GeneratedNetworkCode._WriteArrayUInt32_None(writer, networkIds);
            SendRPCInternal(writer, 0, "RpcSyncTargets");
        }

        /// <summary>
        /// Sends the firing flag as a single boolean.
        /// </summary>
        public void CallRpcSyncIsFiring(bool value)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcSyncIsFiring called on client.");
                return;
            }
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short) 0);
            writer.Write((short) MsgType.Rpc);
            writer.WritePackedUInt32((uint) kRpcRpcSyncIsFiring);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            writer.Write(value);
            SendRPCInternal(writer, 0, "RpcSyncIsFiring");
        }

        /// <summary>
        /// Binds each RPC id to its InvokeRpc handler. The same ids are stored in the static fields
        /// that the CallRpc methods write, so the sender and the receiver agree on which handler
        /// runs. It also registers the behaviour name with NetworkCRC.
        /// </summary>
        static FireControlAspect()
        {
            kRpcRpcSyncSelectedWeapon = -1963580313;
            NetworkBehaviour.RegisterRpcDelegate(typeof(FireControlAspect), kRpcRpcSyncSelectedWeapon, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSyncSelectedWeapon));
            kRpcRpcSychFirePhase = 357226085;
            NetworkBehaviour.RegisterRpcDelegate(typeof(FireControlAspect), kRpcRpcSychFirePhase, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSychFirePhase));
            kRpcRpcSynchAmmoCount = 435779337;
            NetworkBehaviour.RegisterRpcDelegate(typeof(FireControlAspect), kRpcRpcSynchAmmoCount, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSynchAmmoCount));
            kRpcRpcSyncTargetNetworkId = -1447114872;
            NetworkBehaviour.RegisterRpcDelegate(typeof(FireControlAspect), kRpcRpcSyncTargetNetworkId, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSyncTargetNetworkId));
            kRpcRpcSyncTargets = 1374701362;
            NetworkBehaviour.RegisterRpcDelegate(typeof(FireControlAspect), kRpcRpcSyncTargets, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSyncTargets));
            kRpcRpcSyncIsFiring = -492269811;
            NetworkBehaviour.RegisterRpcDelegate(typeof(FireControlAspect), kRpcRpcSyncIsFiring, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSyncIsFiring));
            NetworkCRC.RegisterBehaviour("FireControlAspect", 0);
        }

        /// <summary>
        /// Adds no state of its own, so the result equals the base serializer's.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool serialize = false;
            bool baseSerialize = base.OnSerialize(writer, forceAll);
            return serialize | baseSerialize;
        }

        /// <summary>
        /// Defers entirely to the base class.
        /// </summary>
        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }

        private const float TARGET_SMOTH_ANGLE = 10;
        private const string CONTEXT_LAST_ACTIVE_GUN = "FireControlLastActiveGun";

        private BoolModificator reloadingModificator;
        /// <summary>
        /// These ids repeat the values assigned in the static constructor; the CallRpc methods
        /// write them into each message.
        /// </summary>
        private static int kRpcRpcSyncSelectedWeapon = -1963580313;
        private static int kRpcRpcSychFirePhase = 357226085;
        private static int kRpcRpcSynchAmmoCount = 435779337;
        private static int kRpcRpcSyncTargetNetworkId = -1447114872;
        private static int kRpcRpcSyncTargets = 1374701362;
        private static int kRpcRpcSyncIsFiring = -492269811;
    }
}

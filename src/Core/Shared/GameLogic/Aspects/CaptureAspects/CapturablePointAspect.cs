/*
 * Client-side mirror of a capturable scene point: it holds the lock, captured, capture-power and
 * element-state flags and the networked capture progress, and raises callbacks when these change.
 * Initial state arrives once through OnDeserializeAspect. Progress then flows through the synced
 * capturedValue variable, and later discrete changes come through ClientRpc methods, which reach
 * this class through the handlers registered in the static constructor. The point's team is not
 * stored here: it is read from and written to the owner's ITeamAspect, which is looked up lazily.
 * The commentator subscription made in StartAspect is undone in Release.
 */
using System;
using System.Collections.Generic;
using Core.Aspects.Configs.CaptureConfigs;
using Core.GameLogic;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Shared.UnityHelpers.NetworkExtension;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Aspects.CaptureAspects
{
    [NetworkAspectProcessor(GameObjectType.SceneObject)]
    public class CapturablePointAspect : BaseNetworkAspect, ICapturableAspect
    {
        /// <summary>
        /// Resolved on every access rather than cached, so StartAspect and Release each fetch the
        /// commentator from whatever Core.Client.Game.SoundFactory holds at that moment.
        /// </summary>
        private static global::Core.Sounds.SoundEffectsFactory SoundFactory => global::Core.Client.Game.SoundFactory;

        private bool isLocked;
        private bool isCaptured;

        private ITeamAspect teamAspect;

        private float nextProgressSyncTime;
        private bool isPointDefended;

        /// <summary>
        /// Networked capture progress; because it is registered in InitializeSerializableVariables,
        /// synced changes to it surface through OnDeserializedValuesChange.
        /// </summary>
        private readonly SerializableFloat capturedValue = new SerializableFloat(0f, false, null);

        public CapturablePointAspect()
        {
        }

        #region Properties

        public bool IsLocked
        {
            get { return isLocked; }
            set { isLocked = value; }
        }

        public bool IsCaptured
        {
            get { return isCaptured; }
            set { isCaptured = value; }
        }

        public Team PointTeam
        {
            // Team is delegated to the owner's ITeamAspect, found on first use and cached in
            // teamAspect. When the owner or that aspect is missing, the getter logs an error and
            // reports Team.Neutral instead of throwing, and it tries the lookup again on the next
            // call.
            get
            {
                if (teamAspect != null)
                {
                    return teamAspect.Team;
                }

                if (Owner == null)
                {
                    Debug.LogError("Owner are null!!!");
                    return Team.Neutral;
                }

                teamAspect = Owner.GetActiveAspect<ITeamAspect>();

                if (teamAspect == null)
                {
                    Debug.LogError("Team aspect are null!!!");
                    return Team.Neutral;
                }

                return teamAspect.Team;
            }
            // Writes go straight to the cached ITeamAspect; if none can be found, the value is
            // dropped after logging an error.
            set
            {
                if (teamAspect == null)
                {
                    teamAspect = Owner.GetActiveAspect<ITeamAspect>();
                    if (teamAspect == null)
                    {
                        Debug.LogError("Team aspect are null!!!");
                        return;
                    }
                }

                teamAspect.Team = value;
            }
        }

        public float CapturedValue
        {
            get { return capturedValue.CurrentValue; }
            set
            {
                // Progress is clamped to [0, NecessaryCaptureValue]; with a requirement of 100,
                // setting 130 stores 100 and setting -5 stores 0.
                value = Mathf.Clamp(value, 0, NecessaryCaptureValue);

                capturedValue.CurrentValue = value;
            }
        }

        public float NecessaryCaptureValue
        {
            get { return Config.NecessaryCaptureValue; }
        }

        public float CaptureRadius
        {
            get { return Config.CaptureRadius; }
        }

        public float DefenceRadius { get; private set; }

        /// <summary>
        /// A fraction, not a percentage: 25 captured of 100 needed gives 0.25, and a full capture
        /// gives 1.
        /// </summary>
        public float GetCapturePercent
        {
            get { return CapturedValue / Config.NecessaryCaptureValue; }
        }


        /// <summary>
        /// Fetched from the attached config on each access; NecessaryCaptureValue, CaptureRadius
        /// and DefaultTeam all read through it.
        /// </summary>
        private CapturablePointAspectConfig Config
        {
            get { return GetConfig<CapturablePointAspectConfig>(); }
        }

        #endregion

        #region ICapturableAspect Members

        public float CapturePower { get; private set; }

        public CapturableElementState ElementState { get; private set; }
        public Dictionary<Team, float> TeamsCapturedValues { get; set; }

        public Team DefaultTeam
        {
            get { return Config.DefaultTeam; }
        }

        /// <summary>
        /// Neighbouring points, assigned only through SetPoints; they stay null until that is
        /// called.
        /// </summary>
        public CapturablePointAspect LeftPoint { get; private set; }

        public CapturablePointAspect RightPoint { get; private set; }

        /// <summary>
        /// Each callback is a single delegate with a public setter, so assigning replaces earlier
        /// subscribers while += chains them; every invocation uses ?. so an unset callback is
        /// skipped.
        /// </summary>
        public Action<Team, ICapturableAspect> OnCaptured { get; set; }

        public Action<Team> OnLoosed { get; set; }

        public Action<bool> OnLockStateChanged { get; set; }

        public Action<float> OnCapturablePercentChanged { get; set; }

        /// <summary>
        /// capturedValue must be registered here for its value to be part of the aspect's synced
        /// variables.
        /// </summary>
        public override void InitializeSerializableVariables()
        {
            AddNewVariable(capturedValue);
        }

        #endregion

        public float GetCapturePercentForTeam(Team team)
        {
            Debug.LogError("Implement me");
            return GetCapturePercent;
        }

        // ---------------------------------- РПЦ ----------------------------------
        [ClientRpc]
        public void RpcChangeElementState(byte state)
        {
            // The byte from the RPC is cast straight to CapturableElementState, so the sender's
            // numbering must match this enum.
            ElementState = (CapturableElementState) state;
        }

        [ClientRpc]
        public void RpcTeamOwnerChanged(byte previousOwnerTeamId, byte newTeamId)
        {
            // The captured flag is saved before the reset below, because OnLoosed must fire only
            // when the point had actually been held.
            var lastState = isCaptured;

            IsCaptured = false;
            // Losing ownership wipes progress to zero before the new team is written.
            CapturedValue = 0;

            var lostedTeam = (Team) previousOwnerTeamId;
            PointTeam = (Team) newTeamId;

            if (lastState) OnLoosed?.Invoke(lostedTeam);
        }

        [ClientRpc]
        public void RpcPointCaptured()
        {
            IsCaptured = true;
            // Capture forces progress to the full requirement, so GetCapturePercent reports 1 once
            // this runs.
            CapturedValue = NecessaryCaptureValue;

            // PointTeam is read after the flags are set, so listeners receive the team already
            // assigned by an earlier team change or by the initial state.
            OnCaptured?.Invoke(PointTeam, this);
        }

        [ClientRpc]
        public void RpcCapturePower(float newCapturePower)
        {
            CapturePower = newCapturePower;
        }

        [ClientRpc]
        public void RpcLockState(bool lockState)
        {
            IsLocked = lockState;
            // Lock state is stored before the callback, so handlers that read IsLocked see the new
            // value.
            OnLockStateChanged?.Invoke(lockState);
        }

        public override void StartAspect()
        {
            // Registering with the commentator here is paired with the Unsubscribe in Release;
            // dropping either side leaves a stale or missing subscription.
            var commentator = SoundFactory.GetCommentator();
            commentator.Subscribe(this);
        }

        public override void Release()
        {
            var commentator = SoundFactory.GetCommentator();
            commentator.Unsubscribe(this);
        }

        public void SetPoints(CapturablePointAspect leftPoint, CapturablePointAspect rightPoint)
        {
            LeftPoint = leftPoint;
            RightPoint = rightPoint;
        }

        protected override void OnDeserializedValuesChange()
        {
            // Fires when synced variables change and reports the current fraction computed from
            // the updated capturedValue.
            OnCapturablePercentChanged?.Invoke(GetCapturePercent);
        }

        protected override void OnDeserializeAspect(NetworkReader networkReader, bool isInitialState)
        {
            // Only the initial snapshot carries these fields; later updates skip this reader and
            // rely on the RPCs and the synced capturedValue.
            if (!isInitialState)
                return;

            // The read order (bool, bool, float, byte, int32) must match the writer exactly, or
            // every field after a mismatch is misread.
            IsLocked = networkReader.ReadBoolean();
            IsCaptured = networkReader.ReadBoolean();

            CapturePower = networkReader.ReadSingle();
            ElementState = (CapturableElementState) networkReader.ReadByte();
            // Team is read as a 32-bit int and assigned through PointTeam, so it lands on the
            // owner's ITeamAspect rather than in a local field.
            PointTeam = (Team) networkReader.ReadInt32();
            
            // Callbacks run only after all fields are read, so listeners see a consistent
            // snapshot; OnCaptured is raised only when the point arrives already captured.
            OnLockStateChanged?.Invoke(IsLocked);
            OnCapturablePercentChanged?.Invoke(GetCapturePercent);

            if (isCaptured)
            {
                OnCaptured?.Invoke(PointTeam, this);
            }
        }

        #region Network

        protected static void InvokeRpcRpcChangeElementState(NetworkBehaviour obj, NetworkReader reader)
        {
            // Each handler drops the message with an error log when no client is active; otherwise
            // it casts the behaviour and reads the arguments in the order the RPC declares them.
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcChangeElementState called on server.");
                return;
            }
            ((CapturablePointAspect)obj).RpcChangeElementState((byte)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Both team ids are read as packed unsigned ints and narrowed to bytes, previous owner
        /// first, then the new team.
        /// </summary>
        protected static void InvokeRpcRpcTeamOwnerChanged(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcTeamOwnerChanged called on server.");
                return;
            }
            ((CapturablePointAspect)obj).RpcTeamOwnerChanged((byte)reader.ReadPackedUInt32(), (byte)reader.ReadPackedUInt32());
        }

        protected static void InvokeRpcRpcPointCaptured(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcPointCaptured called on server.");
                return;
            }
            ((CapturablePointAspect)obj).RpcPointCaptured();
        }

        /// <summary>
        /// Capture power travels as a raw 32-bit float.
        /// </summary>
        protected static void InvokeRpcRpcCapturePower(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcCapturePower called on server.");
                return;
            }
            ((CapturablePointAspect)obj).RpcCapturePower(reader.ReadSingle());
        }

        protected static void InvokeRpcRpcLockState(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcLockState called on server.");
                return;
            }
            ((CapturablePointAspect)obj).RpcLockState(reader.ReadBoolean());
        }

        /// <summary>
        /// Message ids paired with the handlers above; an RPC reaches its handler only when the
        /// sender uses the same id.
        /// </summary>
        static int kRpcRpcChangeElementState = 2127650079;
        static int kRpcRpcTeamOwnerChanged = -1255454199;
        static int kRpcRpcPointCaptured = 1253030321;
        static int kRpcRpcCapturePower = 787558442;
        static int kRpcRpcLockState = 9063202;
        /// <summary>
        /// Runs once before the type is first used and registers each handler with
        /// NetworkBehaviour, so incoming RPC messages for this class are dispatched to the matching
        /// method.
        /// </summary>
        static CapturablePointAspect()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(CapturablePointAspect), kRpcRpcChangeElementState, InvokeRpcRpcChangeElementState);
            NetworkBehaviour.RegisterRpcDelegate(typeof(CapturablePointAspect), kRpcRpcTeamOwnerChanged, InvokeRpcRpcTeamOwnerChanged);
            NetworkBehaviour.RegisterRpcDelegate(typeof(CapturablePointAspect), kRpcRpcPointCaptured, InvokeRpcRpcPointCaptured);
            NetworkBehaviour.RegisterRpcDelegate(typeof(CapturablePointAspect), kRpcRpcCapturePower, InvokeRpcRpcCapturePower);
            NetworkBehaviour.RegisterRpcDelegate(typeof(CapturablePointAspect), kRpcRpcLockState, InvokeRpcRpcLockState);
            NetworkCRC.RegisterBehaviour("CapturablePointAspect", 0);
        }

        #endregion Network
    }
}

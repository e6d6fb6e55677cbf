/*
 * Keeps a client's view of a bridge's capture state: a captured flag, a capture value clamped at
 * zero, a capture power, an element state and a capture value for each team. The initial sync
 * delivers a full snapshot. Later syncs carry only the capture value and team values, guarded by a
 * bit mask, and three ClientRpcs change the captured flag, element state and power. Once the
 * bridge is captured its collider is disabled. StartAspect must run before deserialization,
 * because it creates the per-team dictionary that OnDeserializeAspect writes into.
 */
using System;
using System.Collections.Generic;
using Core.Aspects.Configs.CaptureConfigs;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.DoorAspects;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameObjects;
using Scripts;
using Shared;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Aspects.CaptureAspects
{
    [NetworkAspectProcessor(GameObjectType.SceneObject)]
    public class CapturableBridgeAspect : BaseNetworkAspect, ICapturableAspect
    {
        private bool isCaptured;
        public bool IsCaptured
        {
            get { return isCaptured; }

            // Setting the flag to true disables the owner's Collider if one exists. Setting it to
            // false leaves the collider as it is.
            private set
            {
                isCaptured = value;
                if (isCaptured)
                {
                    Debug.Log("CapturableBridgeAspect - Костыль! Почини меня, когда найдёшь решение получше.");

                    Collider bridgeCollider = Owner.gameObject.GetComponent<Collider>();
                    if (bridgeCollider != null)
                    {
                        bridgeCollider.enabled = false;
                    }
                }
            }
        }

        private float capturedValue;
        public float CapturedValue
        {
            get { return capturedValue; }
            set
            {
                // Negative input is stored as zero, so -3 becomes 0. There is no upper clamp, so
                // the capture percent can go above 1.
                capturedValue = value < 0 ? 0 : value;
            }
        }

        public float NecessaryCaptureValue { get { return BridgeAspectConfig.NecessaryCaptureValue; } }
        public float CaptureRadius { get { return BridgeAspectConfig.CaptureRadius; } }
        public float CapturePower { get; private set; }
        /// <summary>
        /// These properties have no setter and are never assigned here, so they keep their default
        /// values.
        /// </summary>
        public bool IsLocked { get; }
        public Team PointTeam { get; }
        public float DefenceRadius { get; }
        public Team DefaultTeam { get { return Team.Neutral; } }
        public CapturablePointAspect LeftPoint { get; }
        public CapturablePointAspect RightPoint { get; }
        public System.Action<Team, ICapturableAspect> OnCaptured { get; set; }
        public System.Action<Team> OnLoosed { get; set; }
        public System.Action<bool> OnLockStateChanged { get; set; }
        public System.Action<float> OnCapturablePercentChanged { get; set; }
        public CapturableElementState ElementState { get; set; }
        public Dictionary<Team, float> TeamsCapturedValues { get; set; }

        private CapturableBridgeAspectConfig BridgeAspectConfig { get { return GetConfig<CapturableBridgeAspectConfig>(); } }

        private const float CaptureSyncTolerance = 0.001f;
        private float lastSerializedValue;
        /// <summary>
        /// Bit 0 of the delta mask signals that the capture value and per-team values follow in the
        /// stream.
        /// </summary>
        private const byte captureValueBit = 1 << 0;

        private byte networkMask;
        private float lastSyncCaptureTime;
        private int capturersCount;

        public override void Release() { }

        [ClientRpc]
        public void RpcChangeCaptureState(bool value)
        {
            // The flag is set before OnCaptured fires, so subscribers see the new state. The event
            // passes Neutral even when the value is false.
            IsCaptured = value;
            OnCaptured?.Invoke(Team.Neutral, this);
        }

        [ClientRpc]
        public void RpcChangeElementState(byte state)
        {
            // The byte is the enum's underlying value as sent by the server.
            ElementState = (CapturableElementState)state;
        }

        [ClientRpc]
        public void RpcCapturePower(float value)
        {
            CapturePower = value;
        }

        /// <summary>
        /// Example: a CapturedValue of 30 with a NecessaryCaptureValue of 60 gives 0.5.
        /// </summary>
        public float GetCapturePercent { get { return CapturedValue / BridgeAspectConfig.NecessaryCaptureValue; } }

        public float GetCapturePercentForTeam(Team team)
        {
            // Teams listed in TeamForPercents get their own ratio, and any other team falls back
            // to the overall percent. StartAspect must have built the dictionary first.
            return TeamsCapturedValues.ContainsKey(team) ? TeamsCapturedValues[team] / BridgeAspectConfig.NecessaryCaptureValue : GetCapturePercent;
        }

        public void SetLockState(bool state)
        {
            // Bridges have no lock state, so calling this always throws.
            throw new NotImplementedException("А чо, мосты тоже лочим? Тогда нужно это заимплиментить по образу и подобию захватываемых точек.");
        }

        public override void StartAspect()
        {
            // The dictionary is rebuilt on each start, with every configured team set to 0. A team
            // listed twice in TeamForPercents makes Add throw.
            TeamsCapturedValues = new Dictionary<Team, float>();
            foreach (Team t in BridgeAspectConfig.TeamForPercents)
            {
                TeamsCapturedValues.Add(t, 0);
            }
        }

        protected override void OnDeserializeAspect(NetworkReader networkReader, bool isInitialState)
        {
            // Snapshot order is a bool, two floats, a byte, then one float per TeamForPercents
            // entry in config order. The writer must use the same order.
            if (isInitialState)
            {
                IsCaptured = networkReader.ReadBoolean();
                // This checks the field after the setter has run, so the collider is already
                // disabled when OnCaptured fires.
                if (isCaptured)
                {
                    OnCaptured?.Invoke(Team.Neutral, this);
                }

                CapturedValue = networkReader.ReadSingle();
                CapturePower = networkReader.ReadSingle();
                ElementState = (CapturableElementState)networkReader.ReadByte();

                for (int i = 0; i < BridgeAspectConfig.TeamForPercents.Length; i++)
                {
                    TeamsCapturedValues[BridgeAspectConfig.TeamForPercents[i]] = networkReader.ReadSingle();
                }
            }
            else
            {
                // This local shadows the networkMask field; only the local is used here.
                byte networkMask = networkReader.ReadByte();

                // Delta syncs carry only the capture values. The captured flag, power and element
                // state change only through the RPCs.
                if (IsBitSerialized(captureValueBit, networkMask))
                {
                    CapturedValue = networkReader.ReadSingle();
                    // The percent event fires before the team values are read, so handlers that
                    // call GetCapturePercentForTeam still see the previous team values.
                    OnCapturablePercentChanged?.Invoke(GetCapturePercent);
                    for (int i = 0; i < BridgeAspectConfig.TeamForPercents.Length; i++)
                    {
                        TeamsCapturedValues[BridgeAspectConfig.TeamForPercents[i]] = networkReader.ReadSingle();
                    }
                }
            }
        }

        #region Network

        /// <summary>
        /// Each handler decodes its arguments in the order the RPC sends them, and ignores the call
        /// with an error when no client is active.
        /// </summary>
        protected static void InvokeRpcRpcChangeCaptureState(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcChangeCaptureState called on server.");
                return;
            }
            ((CapturableBridgeAspect)obj).RpcChangeCaptureState(reader.ReadBoolean());
        }

        protected static void InvokeRpcRpcChangeElementState(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcChangeElementState called on server.");
                return;
            }
            ((CapturableBridgeAspect)obj).RpcChangeElementState((byte)reader.ReadPackedUInt32());
        }

        protected static void InvokeRpcRpcCapturePower(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcCapturePower called on server.");
                return;
            }
            ((CapturableBridgeAspect)obj).RpcCapturePower(reader.ReadSingle());
        }

        /// <summary>
        /// Hash ids that route each RPC to its handler. They are registered once in the static
        /// constructor, together with the behaviour's CRC entry.
        /// </summary>
        static int kRpcRpcChangeCaptureState = -2012307292;
        static int kRpcRpcChangeElementState = 2030887018;
        static int kRpcRpcCapturePower = -757854652;
        static CapturableBridgeAspect()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(CapturableBridgeAspect), kRpcRpcChangeCaptureState, InvokeRpcRpcChangeCaptureState);
            NetworkBehaviour.RegisterRpcDelegate(typeof(CapturableBridgeAspect), kRpcRpcChangeElementState, InvokeRpcRpcChangeElementState);
            NetworkBehaviour.RegisterRpcDelegate(typeof(CapturableBridgeAspect), kRpcRpcCapturePower, InvokeRpcRpcCapturePower);
            NetworkCRC.RegisterBehaviour("CapturableBridgeAspect", 0);
        }

        #endregion Network
    }
}

/*
 * Tracks the user's selected character, controlled unit and per-character respawn deadlines on the
 * client, and sends character switches and paid respawns to the server as commands. State comes
 * from the initial serialization and from client RPCs that bind the unit, start a respawn or
 * change the character. Deadlines are stored as absolute timestamps per character. NextRespawnTime
 * holds the remaining seconds for the selected character and counts down each frame while
 * IsRespawning is set. The UserUnit helper made in StartAspect reports unit creation and
 * destruction, which clear the flag and re-raise the public events.
 */
using System;
using System.Collections.Generic;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.Util;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Aspects
{
    [NetworkAspectProcessor(GameObjectType.UserObject)]
    public class UserUnitRespawnControlAspect : BaseNetworkAspect, IUnitRespawnControlAspect
    {
        private string selectedCharacter;
        public string SelectedCharacter
        {
            get { return selectedCharacter; }

            // Runs its side effects on every assignment, even when the value is unchanged: it
            // updates the user model, rebuilds tower buttons for the local owner, re-derives the
            // countdown and raises OnChangeCharacter.
            set
            {
                var userModel = Client.Game.Data.Users.GetUser(Owner.UserId)?.InGameUserModel;
                selectedCharacter = value;
                userModel?.UpdateSelectedCharacter(selectedCharacter);

                if (Owner.BelongsToUser)
                {
                    Assets.Scripts.UI.Towers.UITowerBuildingManager.instance?.RecreateTowersButtons();
                }

                if (IsRespawning && charactersRespawnDictionary.ContainsKey(SelectedCharacter))
                {
                    // Switching character mid-respawn shows that character's own deadline. A
                    // stored 130 at timestamp 100 gives 30 seconds.
                    NextRespawnTime = charactersRespawnDictionary[SelectedCharacter] - SynhStatic.Timestamp;
                }

                OnChangeCharacter?.Invoke(selectedCharacter);
            }
        }

        public Action OnUnitCreated { get; set; }
        public Action OnUnitDestroyed { get; set; }
        public Action<IGameObject> OnUnitDeath { get; set; }

        public Action<string> OnRespawnByMoney { get; set; }
        public Action<string> OnChangeCharacter { get; set; }
        public Action<bool> OnChangeRespawn { get; set; }

        private UserUnitRespawnControlConfig Config => GetConfig<UserUnitRespawnControlConfig>();
        /// <summary>
        /// Maps character name to the absolute timestamp at which that character can respawn, not
        /// to a duration.
        /// </summary>
        Dictionary<string, float> charactersRespawnDictionary = new Dictionary<string, float>();

        private UserUnit ControlledUnit;

        private bool isRespawning;
        public bool IsRespawning
        {
            get { return isRespawning; }
            // OnChangeRespawn fires only when the value actually flips, so repeated assignments of
            // the same value stay silent.
            set {
                var prevValue = isRespawning;
                isRespawning = value;
                if(prevValue != isRespawning)
                    OnChangeRespawn?.Invoke(isRespawning);
            }
        }
        /// <summary>
        /// Remaining seconds for the current respawn. It is not clamped and keeps decreasing below
        /// zero until unit creation clears IsRespawning.
        /// </summary>
        public float NextRespawnTime
        {
            get; private set;
        }

        public override void StartAspect()
        {

            ControlledUnit = new UserUnit(Owner);
            // These handlers clear the respawn state and forward to OnUnitCreated and
            // OnUnitDestroyed.
            ControlledUnit.OnUnitCreated += OnUnitCreatedClient;
            ControlledUnit.OnUnitDestroyed += OnUnitDestroyedClient;

            SetClientBelongDependencies();
        }

        public override void AllAspectsStarted()
        {
        }

        public override void Release()
        {
            ControlledUnit.Release();
            // After release any call that touches ControlledUnit, such as GetDependentObject,
            // throws a NullReferenceException.
            ControlledUnit = null;
        }

        [UsedImplicitly]
        protected void Update()
        {
            UpdateRespawn();
        }

        private void UpdateRespawn()
        {
            if (!IsRespawning)
                return;

            // Frame-based countdown. At 60 fps each frame subtracts about 0.0167.
            NextRespawnTime -= Time.deltaTime;
        }

        /// <summary>
        /// The respawn type argument is ignored; the one controlled unit is returned for every
        /// type.
        /// </summary>
        public IGameObject GetDependentObject(UserUnitRespawnType unitRespawnType)
        {
            return ControlledUnit.Unit;
        }

        public void RespawnByMoney(string characterId)
        {
            CallCmdRespawnUserByMoney(characterId);
            // The local event is raised right after the command is sent, without waiting for any
            // server reply.
            OnRespawnByMoney?.Invoke(characterId);
        }

        [ClientRpc]
        private void RpcSetUnitNetworkId(uint unitNetworkId)
        {
            ControlledUnit.SetUnit(unitNetworkId);
        }

        [ClientRpc]
        private void RpcStartRespawn(float timeToRespawn)
        {
            StartRespawnClient(timeToRespawn);
        }

        [ClientRpc]
        private void RpcChangeCharacter(string characterName)
        {
            SelectedCharacter = characterName;
        }

        [Command]
        private void CmdChangeCharacter(string characterName)
        {
        }

        [Command]
        private void CmdRespawnUserByMoney(string characterId)
        {
        }

        public void SwitchCharacter(string id)
        {
            CallCmdChangeCharacter(id);
        }

        protected override void OnDeserializeAspect(NetworkReader reader, bool initialState)
        {
            // Only the initial state carries data; later delta updates are ignored, so runtime
            // changes arrive through the RPCs.
            if (!initialState)
                return;

            SetClientBelongDependencies();

            // The read order must match the server's write order: character, count, name and time
            // pairs, a unit flag, then either a net id or a respawn flag and time.
            SelectedCharacter = reader.ReadString();

            var characterCount = reader.ReadInt32();

            // Replaced wholesale, so deadlines known only locally are dropped.
            charactersRespawnDictionary = new Dictionary<string, float>();
            for (int i = 0; i < characterCount; i++)
            {
                var characterName = reader.ReadString();
                var respawnTime = reader.ReadSingle();
                charactersRespawnDictionary.Add(characterName, respawnTime);
            }

            var unitExists = reader.ReadBoolean();
            if (unitExists)
            {
                var unitNetId = reader.ReadUInt32();
                ControlledUnit.SetUnit(unitNetId);
            }
            else
            {
                // The flag is read before the time because of stream order, but it is applied
                // after StartRespawnClient so the server's flag overrides the one derived from the
                // time.
                var isRespawning = reader.ReadBoolean();
                StartRespawnClient(reader.ReadSingle());
                IsRespawning = isRespawning;
            }

            OnInfoDeserialized?.Invoke();
        }

        public Action OnInfoDeserialized;

        public override void OnStartAuthority()
        {
            SetClientBelongDependencies();
        }

        public override void OnStopAuthority()
        {
            SetClientBelongDependencies();
        }

        private void SetClientBelongDependencies()
        {
            // Called again from OnStartAuthority and OnStopAuthority so BelongsToUser follows
            // authority changes.
            Owner.BelongsToUser = GetComponent<NetworkIdentity>().hasAuthority;

            var currentUserInfo = Client.Game.Data.Users.GetUser(Owner.UserId);
            // Without a user entry for the owner, the error is logged and the user model is left
            // untouched.
            if (currentUserInfo == null)
            {
                Debug.LogError($"Current user getted for id {Owner.UserId}");
                return;
            }

            Client.Game.Data.Users.GetUser(Owner.UserId).InGameUserModel.UpdateUserObject(Owner);
        }

        /// <summary>
        /// SelectedCharacter must be non-null here, since Dictionary rejects null keys. With
        /// timestamp 100 and 25 seconds, the stored deadline becomes 125.
        /// </summary>
        private void StartRespawnClient(float nextRespawnTime)
        {
            if (!charactersRespawnDictionary.ContainsKey(SelectedCharacter))
            {
                charactersRespawnDictionary.Add(SelectedCharacter, 0);
            }
            charactersRespawnDictionary[SelectedCharacter] = SynhStatic.Timestamp + nextRespawnTime;
            
            ControlledUnit.SetUnit(null);
            NextRespawnTime = nextRespawnTime;

            // A zero or negative time stores the deadline but leaves IsRespawning unchanged.
            if (NextRespawnTime > 0)
                IsRespawning = true;
        }

        private void OnUnitCreatedClient()
        {
            // A newly created unit ends any respawn countdown before the ownership links are
            // refreshed.
            IsRespawning = false;
            SetClientBelongDependencies();
            OnUnitCreated?.Invoke();
        }

        private void OnUnitDestroyedClient()
        {
            OnUnitDestroyed?.Invoke();
        }

        /// <summary>
        /// Returns 0 for characters with no recorded deadline. Otherwise it returns deadline minus
        /// now, which goes negative once the deadline has passed.
        /// </summary>
        public float GetSecondsToRespawnCharacter(string characterName)
        {
            if (!charactersRespawnDictionary.ContainsKey(characterName))
            {
                return 0;
            }
            else
            {
                return charactersRespawnDictionary[characterName] - SynhStatic.Timestamp;
            }
        }

        #region Network

        private void UNetVersion()
        {
        }

        /// <summary>
        /// Each invoke handler logs and drops the call when no client is active. Otherwise it casts
        /// the target and unpacks the argument in the type the RPC expects.
        /// </summary>
        protected static void InvokeRpcRpcSetUnitNetworkId(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSetUnitNetworkId called on server.");
                return;
            }
            ((UserUnitRespawnControlAspect)obj).RpcSetUnitNetworkId(reader.ReadPackedUInt32());
        }

        protected static void InvokeRpcRpcStartRespawn(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcStartRespawn called on server.");
                return;
            }
            ((UserUnitRespawnControlAspect)obj).RpcStartRespawn(reader.ReadSingle());
        }

        protected static void InvokeRpcRpcChangeCharacter(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcChangeCharacter called on server.");
                return;
            }
            ((UserUnitRespawnControlAspect)obj).RpcChangeCharacter(reader.ReadString());
        }

        public void CallCmdChangeCharacter(string characterName)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdChangeCharacter called on server.");
                return;
            }

            // The header, command id, net id and argument are written in the order the receiving
            // side reads them.
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)kCmdCmdChangeCharacter);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            writer.Write(characterName);
            SendCommandInternal(writer, 0, "CmdChangeCharacter");
        }

        public void CallCmdRespawnUserByMoney(string characterId)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdRespawnUserByMoney called on server.");
                return;
            }

            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)kCmdCmdRespawnUserByMoney);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            writer.Write(characterId);
            SendCommandInternal(writer, 0, "CmdRespawnUserByMoney");
        }

        static int kRpcRpcSetUnitNetworkId = -326329650;
        static int kRpcRpcStartRespawn = 1542839789;
        static int kRpcRpcChangeCharacter = 1733577241;
        static int kCmdCmdChangeCharacter = 8879173;
        static int kCmdCmdRespawnUserByMoney = -953887294;
        /// <summary>
        /// Runs once per type before first use, registering the three RPC handlers and the
        /// behaviour with NetworkCRC.
        /// </summary>
        static UserUnitRespawnControlAspect()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(UserUnitRespawnControlAspect), kRpcRpcSetUnitNetworkId, InvokeRpcRpcSetUnitNetworkId);
            NetworkBehaviour.RegisterRpcDelegate(typeof(UserUnitRespawnControlAspect), kRpcRpcStartRespawn, InvokeRpcRpcStartRespawn);
            NetworkBehaviour.RegisterRpcDelegate(typeof(UserUnitRespawnControlAspect), kRpcRpcChangeCharacter, InvokeRpcRpcChangeCharacter);
            NetworkCRC.RegisterBehaviour("UserUnitRespawnControlAspect", 0);
        }

        #endregion Network
    }
}

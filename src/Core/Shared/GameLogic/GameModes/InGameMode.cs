/*
 * Base behaviour for a match mode placed in the scene. In Awake it registers itself as the
 * session's current mode, builds a lookup of purchase limits per object config from the inspector
 * list, creates the object container and team mode, and then calls CustomAwake for subclasses.
 * Purchase checks compare a user's current count of an object with its limit. Update forwards each
 * frame to the session's hitter.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Common;
using Core.GameLogic;
using Core.GameLogic.ElementsSpawners;
using Core.GameLogic.GameModes;
using Core.Shared.GameLogic.Aspects.BuildableObjects;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameModes.UsersData;
using Core.Shared.GameLogic.SessionFinisher;
using JetBrains.Annotations;
using Scripts.Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Configs;
using UnityEngine;
using UnityEngine.Networking;
using Debug = Core.Debug;

namespace Core.Shared.GameLogic.GameModes
{
    public abstract class InGameMode : MonoBehaviour
    {
        [SerializeField] protected SpawnPoint[] AllPlayersSpawnPoints;
        public UsersDataNetworkHandler UserDataNetworkHandler;
        public GameObjectConfig SceneUserConfig;
        [SerializeField] protected InGameModeTotalConfig GameModeTotalConfig;

        public InGameModeTotalConfig TotalConfig => GameModeTotalConfig;

        public List<CapturableBridgeAspectContainer> CapturableBridgeAspectContainers;

        [Header("Should STAY in Correct ORDER")]
        public CapturablePointAspect[] CapturablePointsAspects;
        public List<TeamAspect> FountainsObjectsFromTeams = new List<TeamAspect>();
        public BuildableAreasController BuildableAreasController;
        
        [Header("Session finishers elements")]
        public SessionFinisherController SessionFinisher;

        [SerializeField] private List<LimitiveObjectsMaxCountInfo> limitiveItemsByType = new List<LimitiveObjectsMaxCountInfo>();
                   /// <summary>
                   /// Filled from limitiveItemsByType in Awake; a config listed twice makes Add
                   /// throw.
                   /// </summary>
                   private Dictionary<GameObjectConfig, int> limitiveItemsByTypeDictionary = new Dictionary<GameObjectConfig, int>();

        public float GameTimeLength = 90f;
        public TimeController TimeController;

        public InGameObjectsContainer ObjectsContainer { get; private set; }
        public TeamMode TeamMode { get; private set; }

        /// <summary>
        /// Subclasses that override Awake must call base.Awake first so that ModeData,
        /// ObjectsContainer and TeamMode exist before their own setup runs.
        /// </summary>
        [UsedImplicitly]
        protected virtual void Awake()
        {
            // Assigned first, so any later code that reaches this mode through
            // Client.Game.Data.ModeData finds it.
            Client.Game.Data.ModeData = this;
            foreach (var limitiveItem in limitiveItemsByType)
            {
                limitiveItemsByTypeDictionary.Add(limitiveItem.BuyableObjectConfig, limitiveItem.MaxBuyableObjectCount);
            }

            ObjectsContainer = new InGameObjectsContainer();

            // GameModeTotalConfig must be assigned in the inspector, or this line throws.
            TeamMode = new TeamMode(GameModeTotalConfig.TeamOptions);
            CustomAwake();
        }

        protected virtual void CustomAwake()
        {
        }

        [UsedImplicitly]
        private void Update()
        {
            // Drives the session-wide hitter once per frame while a mode is present.
            Client.Game.GameObjectHitter.Update();
        }
        
        private void OnDestroy()
        {
            // Unsubscribes the commentator's losing hook when the mode is destroyed.
            Client.Game.SoundFactory.GetCommentator().UnsubscribeOnLoose();
        }

        /// <summary>
        /// The count comes from Client.Game.Data.ModeData, which is this mode once Awake has run.
        /// Example: with a limit of 3, a user owning 2 gets true and a user owning 3 gets false. An
        /// unknown config or user logs an error and returns false.
        /// </summary>
        public bool IsHasFreeSlot(GameObjectConfig objectConfig, short userId)
        {
            if (limitiveItemsByTypeDictionary.ContainsKey(objectConfig) is false)
            {
                Debug.LogError($"Can't find limitive item count for object {objectConfig.name}!!!");
                return false;
            }

            var maxBuyableObjectsCount = limitiveItemsByTypeDictionary[objectConfig];

            if (UserDataNetworkHandler.UsersDataContainer.UsersData.ContainsKey(userId) is false)
            {
                Debug.LogError($"Can't find user data for user with id {userId}");
                return false;
            }

            var resultCount = Client.Game.Data.ModeData.ObjectsContainer.GetObjectCount(objectConfig, userId);
            return resultCount < maxBuyableObjectsCount;
        }

        /// <summary>
        /// An unknown config returns 0 without logging.
        /// </summary>
        public int GetMaxlimitiveItems(GameObjectConfig objectConfig)
        {
            if (limitiveItemsByTypeDictionary.ContainsKey(objectConfig) is false)
            {
                return 0;
            }

            var maxBuyableObjectsCount = limitiveItemsByTypeDictionary[objectConfig];
            return maxBuyableObjectsCount;
        }

        /// <summary>
        /// Returns null for an unknown user id without logging.
        /// </summary>
        public UserData GetUsersData(short userId)
        {
            if (UserDataNetworkHandler.UsersDataContainer.UsersData.ContainsKey(userId))
            {
                return UserDataNetworkHandler.UsersDataContainer.UsersData[userId];
            }

            return null;
        }
    }

    /// <summary>
    /// Pairs a bridge aspect with an integer id so it can be listed in the inspector.
    /// </summary>
    [System.Serializable]
    public class CapturableBridgeAspectContainer
    {
        [SerializeField] public int UniqueAspectId;
        [SerializeField] public CapturableBridgeAspect CapturableBridgeAspect;
    }
}

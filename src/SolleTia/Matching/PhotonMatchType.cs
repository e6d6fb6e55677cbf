/*
 * Holds the current match type in a static field. From that type it derives scene, lobby and
 * statistic names and player limits, and converts it to and from PlayFab ids and Core.Matchmaking
 * types. The instance part keeps the type in sync. On an equipment change, on a group change, or
 * on a game-state change into a menu, the room master recomputes the type from the selected map
 * and the player's level. SetMatchType then fires onChange through the property setter and builds
 * a room-property table under "MT". Logging out resets the type to the default.
 */
using System;
using System.Collections;
using Assets.Scripts.MatchGameRoom;
using Core;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UnityEngine;

namespace SolleTia.Matching
{
    public class PhotonMatchType : MonoBehaviour
    {
        [Obsolete("Use Core.Matchmaking.MatchType")]
        [Serializable]
        public enum MatchType : int
        {
            TeamDeathMatch = 0,
            TeamDeathMatchPrologue = 10,
            WaterDefence = 100
        }

        public static  Action       onChange;
        private static MatchType    _matchType;

        /// <summary>
        /// Players below this level who select the death-match map get the prologue type instead.
        /// For example, level 3 is less than 4, so they get TeamDeathMatchPrologue.
        /// </summary>
        [SerializeField]
        private int deathMatchPrologLevel = 4;

        #region Static

        #region  Convert match data

        public static MatchType DefaultMatchType { get { return MatchType.TeamDeathMatch; } }

        /// <summary>
        /// Covers both the plain and the prologue death-match types.
        /// </summary>
        public static bool isTeamDeathMatch {
            get { return matchType == MatchType.TeamDeathMatch || matchType == MatchType.TeamDeathMatchPrologue; }
        }
        
        public static bool isWaterDefence 
        { 
            get { return matchType == MatchType.WaterDefence; }
        }
        
        public static bool isTeamDeathMatchPrologue 
        { 
            get { return matchType == MatchType.TeamDeathMatchPrologue; }
        }

        /// <summary>
        /// True only for plain TeamDeathMatch, matching TransformToMatchType, which maps it to
        /// Captured while the prologue maps to DeathMatch.
        /// </summary>
        public static bool IsCapturePoint { get { return matchType == MatchType.TeamDeathMatch; } }

        #endregion
        public static MatchType matchType
        {
            get { return _matchType; }
            // Fires onChange on every assignment, even of the same value. An exception from a
            // listener is logged and swallowed, and the new value stays stored.
            private set
            {
                _matchType = value;
                try
                {
                    if (onChange == null)
                        return;
                    onChange();
                }
                catch (Exception e)
                {
                    Core.Debug.LogError(e);
                }
            }
        }

        public static void Reset()
        {
            // Goes through the setter, so onChange fires even when the type is already the
            // default.
            matchType = DefaultMatchType;
        }

        /// <summary>
        /// Every type other than WaterDefence, including the prologue, maps to "TeamDeathMatch". A
        /// round trip through PlayFabIdToMatchType therefore turns the prologue into
        /// TeamDeathMatch.
        /// </summary>
        public static string MatchTypeToPlayFabId(MatchType type)
        {
            if (type == MatchType.WaterDefence)
                return "WaterDefence";
            return "TeamDeathMatch";
        }

        /// <summary>
        /// Any other id, including null or an unknown string, gives TeamDeathMatch.
        /// </summary>
        public static MatchType PlayFabIdToMatchType(string id)
        {
            if (id == "WaterDefence")
                return MatchType.WaterDefence;
            return MatchType.TeamDeathMatch;
        }

        /// <summary>
        /// Both death-match variants load the same scene.
        /// </summary>
        public static string GetSceneName()
        {
            switch (matchType)
            {
                case MatchType.TeamDeathMatch:   return "DeathMatch";
                case MatchType.WaterDefence:     return "Multi-TEST-4";
                case MatchType.TeamDeathMatchPrologue: return "DeathMatch";
                default:                         return "DeathMatch";
            }
        }

        public static string GetLobbyName()
        {
            switch (matchType)
            {
                case MatchType.TeamDeathMatch: return "TeamDeathMatch";
                case MatchType.WaterDefence:   return "WaterDefence";
                case MatchType.TeamDeathMatchPrologue:   return "Prologue";
                default:                       return "TeamDeathMatch";
            }
        }

        public static string GetNameForStatistic()
        {
            switch (matchType)
            {
                case MatchType.TeamDeathMatch: return "DeathMatch";
                case MatchType.WaterDefence:   return "WaterDef";
                case MatchType.TeamDeathMatchPrologue:   return "Prologue";
                default:                       return "DeathMatch";
            }
        }

        public static bool AllUsersInOneTeam { get { return matchType == MatchType.TeamDeathMatchPrologue; } }

        /// <summary>
        /// Gives 2 for the prologue. Otherwise it matches GetMaxPlayersCount: 6 for WaterDefence
        /// and 8 for TeamDeathMatch.
        /// </summary>
        public static int GetMaxUsersCount()
        {
            if (matchType == MatchType.TeamDeathMatchPrologue)
                return 2;
            return GetMaxPlayersCount();
        }

        public static int GetMaxUsersCountInTeam()
        {
            return 4;
        }

        /// <summary>
        /// WaterDefence and the prologue allow 6 players, 3 per team. Plain death match allows 8
        /// players, 4 per team.
        /// </summary>
        public static int GetMaxPlayersCount()
        {
            if (matchType == MatchType.WaterDefence || matchType == MatchType.TeamDeathMatchPrologue)
                return 6;
            return 8;
        }

        public static int GetMaxPlayersCountInTeam()
        {
            if (matchType == MatchType.WaterDefence || matchType == MatchType.TeamDeathMatchPrologue)
                return 3;
            return 4;
        }

        #endregion

        #region Match type ensure

        /// <summary>
        /// Subscribes to static events. OnDestroy removes the same handlers so that the events no
        /// longer reference this instance.
        /// </summary>
        [UsedImplicitly]
        private void Awake()
        {
            EquipmentManager.onEquipmentChange += OnEquipmentChange;
            PlayFabLoginCtrl.onLogOut          += Reset;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            EquipmentManager.onEquipmentChange -= OnEquipmentChange;
            PlayFabLoginCtrl.onLogOut          -= Reset;
        }

        /// <summary>
        /// Pushes the current type to the room. This only takes effect when the local client is
        /// master.
        /// </summary>
        public void OnJoinedRoom()
        {
            SetMatchTypeToRoom();
        }

        /// <summary>
        /// Recomputes the type only while a menu state is active.
        /// </summary>
        private void OnGameStateChanged(GameState.State gameState)
        {
            if (GameState.AnyMenuState())
            {
                 UpdateMatchType();
            }
        }

        private void OnEquipmentChange()
        {
            UpdateMatchType();
        }

        private void OnGroupChange()
        {
            // Stops any earlier poll so that only one GroupCheckRoutine runs at a time.
            StopAllCoroutines();
            StartCoroutine(GroupCheckRoutine());
        }

        /// <summary>
        /// Polls once per frame until this client is master.
        /// </summary>
        private IEnumerator GroupCheckRoutine()
        {
            // NOTE: if all users create own private room with default match type
            // wait for SetMatchTypeToRoom in OnJoinedRoom
            while (!MatchRoomController.IsMasterOfRoom)
                yield return null;

            if (GameState.AnyMenuState())
                UpdateMatchType();
        }

        /// <summary>
        /// Example: the selected map id "TeamDeathMatch" with level 2 and a threshold of 4 gives
        /// TeamDeathMatchPrologue. "WaterDefence" stays WaterDefence at any level.
        /// </summary>
        private MatchType GetEquipedMatchType()
        {
            MatchType newMatchType = PlayFabIdToMatchType(EquipmentManager.SelectedMapId);
            if (newMatchType == MatchType.TeamDeathMatch && PlayFabUserInfoCtrl.currentLevel < deathMatchPrologLevel)
                newMatchType = MatchType.TeamDeathMatchPrologue;
		
            return newMatchType;
        }

        /// <summary>
        /// Converts MatchType to Core.Matchmaking.MatchType.
        /// </summary>
        /// <param name="matchType">Source match type.</param>
        /// <returns>Converted match type.</returns>
        public static Core.Matchmaking.MatchType TransformToMatchType(MatchType matchType)
        {
            // Throws for any value outside the three named members, such as an arbitrary integer
            // cast.
            switch (matchType)
            {
                case MatchType.TeamDeathMatchPrologue:
                    return Core.Matchmaking.MatchType.DeathMatch;
                case MatchType.TeamDeathMatch:
                    return Core.Matchmaking.MatchType.Captured;
		        case MatchType.WaterDefence:
				    return Core.Matchmaking.MatchType.WaterDefence;
                default:
                    throw new Exception("Can't get current match type. Matchmaking controller");
            }
        }

        /// <summary>
        /// A non-master keeps the current type unchanged.
        /// </summary>
        private void UpdateMatchType()
        {
            if (!MatchRoomController.IsMasterOfRoom)
                return; // wait OnMasterClientSwitched

            SetMatchType(GetEquipedMatchType());
        }

        /// <summary>
        /// When the type is unchanged, the method returns before any onChange, room write or log
        /// happens.
        /// </summary>
        private static void SetMatchType(MatchType type)
        {
            if (matchType == type)
                return;
            matchType = type;

            SetMatchTypeToRoom();

            Core.Debug.Log("SET MATCH TYPE: " + matchType);
        }

        private static void SetMatchTypeToRoom()
        {
            if (!MatchRoomController.IsMasterOfRoom)
                return;

            // The enum value is stored under the key "MT".
            var    hashtable = new ExitGames.Client.Photon.Hashtable();
            hashtable["MT"] = matchType;
        }

        #endregion
    }
}

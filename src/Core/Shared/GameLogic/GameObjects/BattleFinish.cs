/*
 * Collects one user's end-of-battle statistics and reports them in two stages. The constructor
 * captures the lobby id and seeds the hero list with the controlled unit's name. It also
 * subscribes to the session's bonus-issue event and to the respawn aspect's character change,
 * which adds each newly chosen character once. SetDamage stores damage and finish type and pushes
 * an interim record to GameStateManager. OnBonusIssue then fills in result, rewards and team
 * place, unsubscribes itself and sends the full metric, after which GameStateManager is cleared.
 */
using System;
using System.Collections.Generic;
using static Core.Client;
using Core.Matchmaking;
using Core.Metrica;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.GameLogic.GameModes.UsersData;
using UI.ResultScreen;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    public class BattleFinish
    {
        /// <summary>
        /// Resolved through Client.Game.Data on every access, so it follows whatever game data is
        /// current.
        /// </summary>
        private static global::Core.Shared.GameLogic.DataContainers.GameDataContainer Data => global::Core.Client.Game.Data;

        /// <summary>
        /// Set only by SetDamage, so a metric sent before any SetDamage call carries an empty end
        /// type and zero damage.
        /// </summary>
        public string EndType = string.Empty;
        public string LobbyId;
        public string BattleResult;
        public int BattleDuration;

        private readonly float timeUpdate = 20;
        public List<string> NameHeroes; 
        public int Kills;
        public int Death;
        public string GameMode;
        public string FinishReason;
        public int PlaceInTeam;
        public int XpReward;
        public int SoftReward;
        public int Damage;
        
        private float currentTimeUpdate;
        private readonly IGameObject userObject;

        public BattleFinish(IGameObject user)
        {
            userObject = user;
            currentTimeUpdate = timeUpdate;
            LobbyId = UnityNetworkController.ConnectionControllerClient.LobbyId;
            Data.ModeData.SessionFinisher.OnBonusIssue += OnBonusIssue;
            userObject.GetActiveAspect<IUnitRespawnControlAspect>().OnChangeCharacter += OnChangeCharacter;

            if (user.GetUserControlledUnit() != null)
            {
                NameHeroes = new List<string>() { user.GetUserControlledUnit().gameObject.name };
            }
        }

        /// <summary>
        /// Counts currentTimeUpdate down by frame time and wraps it back to timeUpdate, 20, once it
        /// reaches zero.
        /// </summary>
        public void Update()
        {
            currentTimeUpdate -= Time.deltaTime;

            if (currentTimeUpdate <= 0)
            {
                currentTimeUpdate = timeUpdate;
            }
        }

        public void SetDamage(int damage, string sessionFinishType)
        {
            Damage = damage;
            EndType = sessionFinishType;
            ReportGameStateManager();
        }

        protected void OnChangeCharacter(string selectedCharacter)
        {
            if (NameHeroes == null)
            {
                NameHeroes = new List<string>();
            }

            if (!NameHeroes.Contains(selectedCharacter))
            {
                NameHeroes.Add(selectedCharacter);
            }
        }

        public void ReportGameStateManager()
        {
            UserData usersData = Data.ModeData.GetUsersData(Data.Users.GetCurrent().InGameUserModel.UniqueId);
            Death = usersData.Death;
            Kills = usersData.PlayersKills;
            MatchType gameMode = SharedSingletons.GameTypeHandler.CurrentGameMatchType;
            GameMode = gameMode.ToString();
            BattleDuration = (int) Data.ModeData.TimeController.InGameTime.TotalGameTime;
            // Joins hero names with slashes: the first is appended bare and each later one after a
            // slash, so [A, B, C] becomes "A/B/C". A null or empty first name leaves the string
            // empty, so the next name goes in without a slash.
            string nameHeroes = string.Empty;
            if (NameHeroes != null)
            {
                foreach (var heroName in NameHeroes)
                {
                    if (string.IsNullOrEmpty(nameHeroes))
                    {
                        nameHeroes += heroName;
                        continue;
                    }

                    nameHeroes =  $"{nameHeroes}/{heroName}";
                }
            }
            // Passes empty strings and zeros in the positions where ReportMetric passes battle
            // result, finish reason, end type, team place and rewards.
            GameStateManager.SetBattleFinishResult(LobbyId, string.Empty, BattleDuration, nameHeroes, Damage, Kills, Death, GameMode, string.Empty, string.Empty, 0, 0, 0);
        }

        protected void OnBonusIssue()
        {
            // IsGameWinned chooses between the literal strings win and loose. Kills, deaths,
            // duration and mode are refreshed here as well.
            BattleResult = Data.ModeData.SessionFinisher.IsGameWinned ? "win" : "loose";
            BattleDuration = (int) Data.ModeData.TimeController.InGameTime.TotalGameTime;

            UserData usersData = Data.ModeData.GetUsersData(Data.Users.GetCurrent().InGameUserModel.UniqueId);
            Death = usersData.Death;
            Kills = usersData.PlayersKills;

            MatchType gameMode = SharedSingletons.GameTypeHandler.CurrentGameMatchType;
            GameMode = gameMode.ToString();
            XpReward = FinishGameInfoContainer.TotalExperience;
            SoftReward = FinishGameInfoContainer.TotalDetails;
            PlaceInTeam = Client.UsersDataContainer.GetPlaceUser(usersData.UniqueId);
            FinishReason = "БойЗавершилсяНормально";

            // Removing its own subscription means the final metric is sent at most once per
            // BattleFinish.
            Data.ModeData.SessionFinisher.OnBonusIssue -= OnBonusIssue;
            
            ReportMetric();
        }

        public void ReportMetric()
        {
            string nameHeroes = string.Empty;
            if (NameHeroes != null)
            {
                foreach (var heroName in NameHeroes)
                {
                    if (string.IsNullOrEmpty(nameHeroes))
                    {
                        nameHeroes += heroName;
                        continue;
                    }

                    nameHeroes =  $"{nameHeroes}/{heroName}";
                }
            }

            Core.Metrica.Metrica.ReportEventBattleFinish(LobbyId, BattleResult, BattleDuration, nameHeroes, Damage,
                Kills, Death, GameMode,FinishReason, EndType, PlaceInTeam, XpReward, SoftReward);
            // Runs after the metric is sent, so the state manager is cleared only once the final
            // report has gone out.
            GameStateManager.ClearAll();
        }

        public void Release()
        {
            userObject.GetActiveAspect<IUnitRespawnControlAspect>().OnChangeCharacter -= OnChangeCharacter;
        }
    }
}

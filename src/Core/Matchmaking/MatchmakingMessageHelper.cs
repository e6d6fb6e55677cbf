/*
 * Builds and sends the two client-to-server messages used in matchmaking, each through
 * UnityNetworkController with a CustomMsgType code. The connect message describes the local player
 * and team makeup. Mobile sessions send a minimal solo version, while other sessions build team
 * rosters from the match room. The matchmake message chooses which match type to request and sends
 * it with the player's PlayFab id. Both methods read shared state from MatchmakingController,
 * MatchRoomController and MatchTypeHandler rather than taking parameters.
 */
using Assets.Scripts.MatchGameRoom;
using Core.GameType;
using static Core.Client;
using SolleTia.BackEnd;
using static Core.SharedSingletons;
using Shared.Core;
using System.Collections.Generic;

namespace Core.Matchmaking
{
    public static class MatchmakingMessageHelper
    {
        public static void SendOnConnectedMessage()
        {
            var clientPlayFabId = SharedSingletons.GameTypeHandler.CurrentGame.GetConnectedPlayerPlayFabId();

            // A mobile client presents itself as its own party owner, alone on Team0, and returns
            // before any roster logic runs.
            if (Client.PlayFabSessionController.GameType == GameTypes.Mobile)
            {
                var CustomServerConnectMessage = new ServerConnectMessage
                {
                    PartyOwnerPlayFabId = clientPlayFabId,
                    PlayfabId = clientPlayFabId,
                    PartyOwnerTeam = Team.Team0,
                    MaxLevel = MatchRoomController.GetMaxLevel(),
                    MaxRank = MatchRoomController.GetMaxRankInTeam(),
                    Team1Players = new[] { clientPlayFabId }
                };

                UnityNetworkController.SendMessageToServer((short)CustomMsgType.OnCustomServerConnect,
                    CustomServerConnectMessage);
                Debug.LogNetworkMessage("Send OnCustomServerConnect");
                return;
            }

            var team = Team.NotSetted;
            var team0Players = new List<string>();
            var team1Players = new List<string>();

            // The player counts as in a party whenever a party owner id is set.
            var isInParty = !string.IsNullOrEmpty(MatchmakingController.PartyOwnerPlayfabId);

            foreach (var player in MatchRoomController.Room.Players)
            {
                // In a party and group, only the local player is added, to the list for their
                // team, and the loop stops there. In this path team stays NotSetted, so
                // PartyOwnerTeam uses UnityNetworkController.PartyOwnerTeam when that is non-null.
                if (isInParty && MatchRoomController.IsInGroup)
                {
                    if (player.PlayFabId == clientPlayFabId)
                    {
                        var teamPlayers = player.TeamId == (int) Team.Team0 ? team0Players : team1Players;
                        teamPlayers.Add(player.PlayFabId);
                        break;
                    }
                }
                else
                {
                    // Otherwise every room player on Team0 or Team1 is listed, and team records
                    // the local player's side; players with any other TeamId are skipped.
                    if (player.TeamId == (int) Team.Team0)
                    {
                        team0Players.Add(player.PlayFabId);
                        if (player.PlayFabId == clientPlayFabId) team = Team.Team0;
                    }

                    if (player.TeamId == (int) Team.Team1)
                    {
                        team1Players.Add(player.PlayFabId);
                        if (player.PlayFabId == clientPlayFabId)
                        {
                            team = Team.Team1;
                        }
                    }
                }
            }

            // Team1Players carries the Team0 list and Team2Players the Team1 list. The party owner
            // defaults to the local player when no owner id is set.
            var ServerConnectMessage = new ServerConnectMessage
            {
                PartyOwnerPlayFabId = string.IsNullOrEmpty(MatchmakingController.PartyOwnerPlayfabId) 
                    ? clientPlayFabId 
                    : MatchmakingController.PartyOwnerPlayfabId,
                PlayfabId = clientPlayFabId,

                PartyOwnerTeam = UnityNetworkController.PartyOwnerTeam ?? team,
                MaxLevel = MatchRoomController.GetMaxLevel(),
                MaxRank = MatchRoomController.GetMaxRankInTeam(),
                Team1Players = team0Players.ToArray(),
                Team2Players = team1Players.ToArray(),
                PlayWithBots = MatchmakingController.PlayWithBots,
                SelectedMatchType = MatchTypeHandler.CurrentMatchTypeHandler.CurrentMatchType,
                IsInGame = StatusManager.IsInGameState(),

                SelectedCharacter = PlayFabEquipmentCtrl.SelectedCharacter,
            };

            UnityNetworkController.SendMessageToServer((short) CustomMsgType.OnCustomServerConnect,
                ServerConnectMessage);
            Debug.LogNetworkMessage($"Send OnCustomServerConnect: {ServerConnectMessage.GetDebugString()}");
        }

        public static void SendMatchmakeMessage()
        {
            // The controller's chosen match type is used when playing with bots or when the group
            // spans both teams; otherwise the request uses the match type stored in the
            // matchmaking server data.
            var matchTypeToSend =
                (MatchmakingController.PlayWithBots)
                || (MatchRoomController.IsInGroup && !MatchRoomController.AllMembersFromOneTeam())
                    ? MatchmakingController.MatchType
                    : MatchmakingController.MatchmakingData.ServerData.MatchType;

            var message = new MatchmakingMessage
            {
                MatchType = matchTypeToSend.GetString(),
                userPlayfabId = SharedSingletons.GameTypeHandler.CurrentGame.GetConnectedPlayerPlayFabId()
            };

            UnityNetworkController.SendMessageToServer((short) CustomMsgType.MatchmakeMsg,
                message);
            Debug.LogNetworkMessage("Send Matchmake");
        }
    }
}

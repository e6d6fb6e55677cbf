/*
 * Rejoins the last game server. When the NeedToRecconect PlayerPrefs flag is nonzero and a last
 * room id is stored, it asks PlayFab Matchmake for that lobby. On a Complete status it passes a
 * ServerData to MatchmakingController.ConnectToGameServer. Failures are only logged, with no
 * retry.
 */
using System;
using SolleTia.BackEnd;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace Core.Matchmaking
{
	public class ReconnectManager
	{
		public void TryReconnect()
		{
			// A missing key and a stored 0 both mean no reconnect.
			if (!PlayerPrefs.HasKey("NeedToRecconect") || PlayerPrefs.GetInt("NeedToRecconect") == 0)
			{
				return;
			}
					
			void MatchmakeResult(MatchmakeResult matchmakeResult)
			{
				if (matchmakeResult == null)
				{
					Debug.LogErrorConnection("Don't reconnect to game server. But matchmakeResult == null");
					return;
				}

				if (matchmakeResult.Status == null)
				{
					Debug.LogErrorConnection("Don't reconnect to game server. But matchmakeResult.Status == null");
					return;
				}

				if (matchmakeResult.Status != MatchmakeStatus.Complete)
				{
					Debug.LogErrorConnection("Don't reconnect to game server. But his status: " + matchmakeResult.Status);
					return;
				}

				Debug.LogErrorConnection("Reconnect server DATA response!");
						
				// Only connection fields are set; unlike a fresh search, there is no GameInfo to
				// copy metadata from.
				var server = new ServerData
				{
					Expires = matchmakeResult.Expires,
					Host = matchmakeResult.ServerHostname,
					LobbyId = matchmakeResult.LobbyID,
					PollWaitTimeMs = matchmakeResult.PollWaitTimeMS,
					Port = matchmakeResult.ServerPort ?? -1,
					Status = matchmakeResult.Status,
					Ticket = matchmakeResult.Ticket,
				};
						
				Client.MatchmakingController.ConnectToGameServer(server);
			}
					
			void JoinServerManyPlayersError(PlayFabError error)
			{
				Debug.LogErrorConnection($"ReconnectManager - Error! PlayFabError: {error?.GenerateErrorReport()}");
			}
			
			string roomId = PlayFabUserInfoCtrl.GetLastRoom();
			
			// Without a stored room id, no request is sent.
			if (!string.IsNullOrEmpty(roomId))
			{
				TryReconnectUseMatchmake(MatchmakeResult, JoinServerManyPlayersError, roomId);
			}
		}
				
		private void TryReconnectUseMatchmake(Action<MatchmakeResult> matchmakingResponse, Action<PlayFabError> dataRequestError, string lobbyId)
		{
			Debug.LogConnection("TryReconnectUseMatchmake. Id: " + lobbyId);
					
			MatchmakeRequest request = new MatchmakeRequest
			{
				LobbyId = lobbyId,
			};

			PlayFabClientAPI.Matchmake(request, matchmakingResponse, dataRequestError);
		}
	}
}

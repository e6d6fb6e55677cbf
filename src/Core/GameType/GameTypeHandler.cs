/*
 * Picks and caches the client's game-type strategy, either local or matchmade, from the session's
 * configured game type. Other code can then ask for the current game and its match type without
 * knowing which implementation is active.
 */
using Core.Matchmaking;
using Shared.Core;
using Shared.UnityHelpers;
using UnityEngine.Networking;

namespace Core.GameType
{
    public class GameTypeHandler
    {
        private IGameType currentGame;

        /// <summary>
        /// An unrecognised value logs an error and falls back to the matchmade implementation
        /// instead of returning null.
        /// </summary>
        private IGameType SetCurrentGameType(GameTypes gameType)
        {
            switch (gameType)
            {
                case GameTypes.LocalGame:
                    return new LocalGameType();
                case GameTypes.MatchMakedGame:
                    return new MatchMakedGameType();
                default:
                    Debug.LogError("Can't decide correct game type!!!");
                    return new MatchMakedGameType();
            }
        }

        private IGameType GetCurrentGame()
        {
            // The game type is resolved once, on first access. Later changes to the session's game
            // type are not seen by this handler.
            if (currentGame == null)
            {
                currentGame = SetCurrentGameType(Client.PlayFabSessionController.GameType);
            }

            return currentGame;
        }

        public IGameType CurrentGame => GetCurrentGame();

        public MatchType CurrentGameMatchType => GetCurrentGame().GetCurrentGameMatchType();
    }
}

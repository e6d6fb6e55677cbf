namespace Core.GameType
{
    using Core.Matchmaking;
using System;
using UnityEngine.Networking;


    /// <summary>
    /// Per game type connection and matchmaking flow; implementations differ for local and
    /// matchmade games.
    /// </summary>
    public interface IGameType
    {
        /// <summary>
        /// Метод выполняющий попытку подключится на сервер
        /// </summary>
        void TryConnectToServer();

        /// <summary>
        /// Метод ищущий сервер с указанными настройками
        /// </summary>
        /// <param name="completeFindGameServerAction">Метод вызываемый после нахождения сервера</param>
        /// <param name="matchType">Тип матча</param>
        /// <param name="delayFirst">Нужна ли первую задержка при поиске матча</param>
        /// <param name="startFindDelay">Задержка перед первым поиском матча</param>
        void Find(Action<ServerData> completeFindGameServerAction,
                                MatchType? matchType = null, bool delayFirst = true, float startFindDelay = 0f);

        /// <summary>
        /// Метод для поиска кастомной игры при котором делается задержка после получания результатов таймером delayNullFindServerResult, для возможности перепроверки пользователем.
        /// </summary>
        /// <param name="delayNullFindServerResult">Таймер задержки после результата матчмэйкинга со значением null</param>
        void FindCustomGame(Action<ServerData> completeFindGameServerAction,
            float delayNullFindServerResult = 0f, MatchType? matchType = null);

        /// <summary>
        /// Поиск игры для пати (по сути метод Find с фиксированным поиском матча)
        /// </summary>
        void FindPartyGame(Action<ServerData> completeFindGameServerAction,
                                    bool delayFirst = true, float startFindDelay = 0f, MatchType? matchType = null);

        /// <summary>
        /// Получить ID игрока с которым соединяемся
        /// </summary>
        /// <returns></returns>
        string GetConnectedPlayerPlayFabId();

        /// <summary>
        /// Оповещает сервер, что мы подключились к аккаунту
        /// </summary>
        void SendAuthenticateConnection();

        /// <summary>
        /// Вызывается когда на сервер приходит информация о том, что матч найден.
        /// </summary>
        /// <param name="networkMessage">Информация</param>
        void OnMatchmaked(NetworkMessage networkMessage);

        /// <summary>
        /// Возвращает ID аккаунта игрока в playfab.
        /// </summary>
        /// <returns></returns>
        string GetGameUserPlayFabId();

        /// <summary>
        /// Called when the scene for a reconnect has loaded, with the network message that
        /// triggered it.
        /// </summary>
        void OnReconnectSceneReady(NetworkMessage networkMessage);

        /// <summary>
        /// Отдает тип игры.
        /// </summary>
        MatchType GetCurrentGameMatchType();

        /// <summary>
        /// Tells whether this game type must create game resources itself.
        /// </summary>
        bool IsNeedInstantiateGameResources();

        /// <summary>
        /// Cancels a party search started with FindPartyGame.
        /// </summary>
        void AbortPartyMatchmaking();
    }
}

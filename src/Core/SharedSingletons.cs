/*
 * Global static access points. CoroutinesController and ConfigsContainer are assigned from outside
 * and stay null until set. ServerEventsController and GameTypeHandler are created once in the
 * static constructor and cannot be reassigned.
 */
using Core.GameType;
using Core.ServerEvents;
using Core.Shared.GameLogic.Aspects.Configs;
using Shared.UnityHelpers;

namespace Core
{
    public static class SharedSingletons
    {
        public static CoroutinesController CoroutinesController { get; set; }

        public static ConfigsContainer ConfigsContainer { get; set; }
        public static ServerEventsController ServerEventsController { get; }
        public static GameTypeHandler GameTypeHandler { get;  }
        
        static SharedSingletons()
        {
            ServerEventsController = new ServerEventsController();
            GameTypeHandler = new GameTypeHandler();
        }
    }
}

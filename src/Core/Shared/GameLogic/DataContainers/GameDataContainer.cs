/*
 * Holds a session's user container, created once, and the active mode object, which a mode assigns
 * to itself in its Awake.
 */
using Core.Shared.GameLogic.GameModes;
using Debug = Core.Debug;

namespace Core.Shared.GameLogic.DataContainers
{
    public class GameDataContainer
    {
        public GameUsersContainer Users { get; }
        public InGameMode ModeData { get; set; }

        public GameDataContainer()
        {
            Users = new GameUsersContainer();
        }

        /// <summary>
        /// Casts the current mode with as, so a null ModeData and a mode of another type both log
        /// an error and return null.
        /// </summary>
        public TMode GetModeData<TMode>()
            where TMode : InGameMode, new()
        {
            TMode convertedData = ModeData as TMode;
            if (convertedData == null)
            {
                Debug.LogError("You try convert mode data to incorrect type!");
                return null;
            }

            return convertedData;
        }
    }
}

/*
 * Groups the services of one game session. Data and GameObjectHitter are created in the
 * constructor and cannot be replaced afterwards. The factories, UI manager and sound factory are
 * settable and stay null until something assigns them.
 */
using Core.Factories;
using Core.GameLogic;
using Core.GameLogic.UI;
using Core.Shared.GameLogic.DataContainers;
using Core.Sounds;

namespace Core.Shared.GameLogic.Data
{
    public class GameSessionContainer
    {
        public GameSessionContainer()
        {
            Data = new GameDataContainer();
            GameObjectHitter = new GameObjectHitter();
        }

        public GameDataContainer Data { get; }

        public GameObjectClientFactory GameObjectFactory { get; set; }
        public GunVisualFactory GunVisualFactory { get; set; }

        public GameObjectHitter GameObjectHitter { get; }
        public UiManager UI { get; set; }
        public ParticleObjectFactory ParticlesFactory { get; set; }
        public SoundEffectsFactory SoundFactory { get; set; }
        public SkinnedMeshUnitFactory SkinnedMeshUnitFactory { get; set; }
    }
}

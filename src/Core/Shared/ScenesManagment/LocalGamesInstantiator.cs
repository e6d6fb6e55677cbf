/*
 * When the scene starts, creates a copy of each prefab listed in ClientResources if there is no
 * PlayFab session controller or the current game type asks for its own resources. ServerResources
 * is not read by this class.
 */
using UnityEngine;
using static Core.SharedSingletons;

namespace Core.Shared.ScenesManagment
{
    public class LocalGamesInstantiator : MonoBehaviour
    {
        public string[] ClientResources;
        public string[] ServerResources;

        private void Start()
        {
            if(Client.PlayFabSessionController == null || GameTypeHandler.CurrentGame.IsNeedInstantiateGameResources())
                InstantiateResources(ClientResources);
        }

        public void InstantiateResources(string[] resourcesNames)
        {
            foreach (var resourceName in resourcesNames)
            {
                Instantiate(Resources.Load(resourceName) as GameObject);
            }
        }
    }
}

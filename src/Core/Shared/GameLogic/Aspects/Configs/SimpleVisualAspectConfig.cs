/*
 * Visual config for SimpleVisualAspect holding an array of prefabs and a fog-of-war flag.
 */
using Core.GameLogic.Aspects;
using UnityEngine;


namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "SimpleVisualAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/SimpleVisualAspect", order = 1)]
    [System.Serializable]
    public class SimpleVisualAspectConfig : AspectConfigBase<IVisualAspect, SimpleVisualAspect>
    {
        [SerializeField]
        public GameObject[] ObjectsForInstantiate;
        public bool IsFogOfWarActive;
    }
}

/*
 * Editor asset config binding the IVisualAspect role to CollidableDoorVisualAspect; it holds an
 * array of GameObject references and a string, both set in the inspector.
 */
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.DoorAspects
{
    [CreateAssetMenu(
        fileName = "CollidableDoorVisualAspect",
        menuName = "Configs/AspectConfigs/VisualAspectConfigs/CollidableDoorVisualAspect")]
    [System.Serializable]
    public class CollidableDoorVisualAspectConfig : AspectConfigBase<IVisualAspect, CollidableDoorVisualAspect>
    {
        public GameObject[] ObjectsForInstantiate;
        public string AnimationBoolName;
    }
}

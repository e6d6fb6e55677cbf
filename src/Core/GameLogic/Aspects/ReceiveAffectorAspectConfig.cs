/*
 * Asset type, creatable from the editor's Create menu, that pairs IReceiveAffectorAspect with
 * ReceiveAffectorAspect and lists the affector configs held as PassiveAffectors.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "ReceiveAffectorAspect", menuName = "Configs/AspectConfigs/ReceiveAffectorAspectsConfigs/ReceiveAffectorAspect")]
    public class ReceiveAffectorAspectConfig : AspectConfigBase<IReceiveAffectorAspect, ReceiveAffectorAspect>
    {
        [SerializeField]
        public AffectorConfig[] PassiveAffectors;
    }
}

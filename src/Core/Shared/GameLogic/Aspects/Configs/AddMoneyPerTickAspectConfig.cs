/*
 * Serializable asset, created from the editor's Configs menu, that binds the per-tick money adder
 * interface to AddMoneyOnTickAspect and stores its delay and amounts.
 */
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "AddMoneyPerTickAspectConfig", menuName = "Configs/AspectConfigs/MoneyAspects/AddMoneyPerTickAspectConfig")]
    public class AddMoneyPerTickAspectConfig : AspectConfigBase<IMoneyAdderPerTick, Scripts.Core.GameLogic.Aspects.AddMoneyOnTickAspect>
    {
        /// <summary>
        /// These defaults seed only newly created assets, and values saved in an asset replace
        /// them.
        /// </summary>
        [SerializeField] public float TimeDelay = 5;

        [SerializeField] public int MoneyToPlayer = 3;

        [SerializeField] public int MoneyToAI = 6;
    }
}

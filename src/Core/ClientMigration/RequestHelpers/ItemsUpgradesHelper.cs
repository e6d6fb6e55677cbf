/*
 * Lets keyboard keys trigger PlayFab CloudScript upgrade calls while the game runs. Update polls
 * three keys every frame. G starts a character upgrade with its default names. H finishes the
 * "Life" upgrade of type "upgrades" with money, and J finishes the same upgrade by time. Each
 * helper sends one ExecuteCloudScript request that names a server function and passes an anonymous
 * object as the function parameter. The result or error arrives later in a callback, and both are
 * written with Debug.LogError.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace Core.ClientMigration.RequestHelpers
{
    public class ItemsUpgradesHelper : MonoBehaviour
    {
        private void Update()
        {
            // The keys are checked independently, so pressing several in one frame sends several
            // requests.
            if (Input.GetKeyDown(KeyCode.G))
            {
                StartCharacterUpgrade();
            }

            if (Input.GetKeyDown(KeyCode.H))
            {
                FinishUpgradeWithMoney("Life", "upgrades");
            }

            if (Input.GetKeyDown(KeyCode.J))
            {
                FinishUpgradeByTime("Life", "upgrades");
            }
        }

        /// <summary>
        /// The anonymous object's property names, upgradeName and characterName, become the keys of
        /// the parameter sent to the function.
        /// </summary>
        private void StartCharacterUpgrade(string upgName = "Life", string charName = "Character-Armorer")
        {
            PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
                                                {
                                                    FunctionName = "StartCharacterUpgrade",
                                                    FunctionParameter = new
                                                                        {
                                                                            upgradeName = upgName,
                                                                            characterName = charName
                                                                        }
                                                }, result => { Debug.LogError(result.FunctionResult.ToString()); },
                error => { Debug.LogError(error.ErrorMessage); });
        }
        /// <summary>
        /// Same request shape as the character variant, except that the second key is upgradeType
        /// and the function is StartUpgrade.
        /// </summary>
        private void StartUpgrade(string abilityName = "ability_impulse_stun", string abilityType = "abilities")
        {
            PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
                                                {
                                                    FunctionName = "StartUpgrade",
                                                    FunctionParameter = new
                                                                        {
                                                                            upgradeName = abilityName,
                                                                            upgradeType = abilityType
                                                                        }
                                                }, result => { Debug.LogError(result.FunctionResult.ToString()); },
                error => { Debug.LogError(error.ErrorMessage); });
        }

        /// <summary>
        /// The client sends only the upgrade's name and type; no amount or price is part of the
        /// request.
        /// </summary>
        private void FinishUpgradeWithMoney(string abilityName = "ability_impulse_stun", string abilityType = "abilities")
        {
            PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
                                                {
                                                    FunctionName = "FinishMoneyUpgrade",
                                                    FunctionParameter = new
                                                                        {
                                                                            upgradeName = abilityName,
                                                                            upgradeType = abilityType
                                                                        }
                                                }, result => { Debug.LogError(result.FunctionResult.ToString()); },
                error => { Debug.LogError(error.ErrorMessage); });
        }

        /// <summary>
        /// Identical to FinishUpgradeWithMoney except that it calls the FinishUpgrade function.
        /// </summary>
        private void FinishUpgradeByTime(string abilityName = "ability_impulse_stun", string abilityType = "abilities")
        {
            PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
                                                {
                                                    FunctionName = "FinishUpgrade",
                                                    FunctionParameter = new
                                                                        {
                                                                            upgradeName = abilityName,
                                                                            upgradeType = abilityType
                                                                        }
                                                }, result => { Debug.LogError(result.FunctionResult.ToString()); },
                error => { Debug.LogError(error.ErrorMessage); });
        }
    }
}

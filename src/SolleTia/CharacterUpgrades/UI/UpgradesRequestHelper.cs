/*
 * Sends the character upgrade actions to PlayFab CloudScript: starting an upgrade, finishing or
 * immediately finishing it with currency, lowering a level and buying chips. Each method builds an
 * ExecuteCloudScriptRequest with a function name and parameters, then handles three outcomes: a
 * result whose status matches, a result that does not, and a PlayFab error. A matching result
 * refreshes local player data and hands control back through onFinish from the refresh callback.
 * The other outcomes show the error block, or log, and call onFinish directly. Initialize must
 * supply the error block and text before any request can fail.
 */
using System;
using Core;
using Core.Metrica;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;
using Math = UnityEngine.Mathf;

namespace SolleTia.CharacterUpgrades.UI
{
    public class UpgradesRequestHelper
    {
        /// <summary>
        /// The class is not a MonoBehaviour and carries no Serializable attribute, so these two
        /// fields get their values through Initialize.
        /// </summary>
        [SerializeField] private GameObject playFabErrorBlock;
        [SerializeField] private Text playFabErrorText;

        public void Initialize(GameObject errorBlock, Text errorText)
        {
            playFabErrorBlock = errorBlock;
            playFabErrorText = errorText;
        }

        /// <summary>
        /// Starts an upgrade of one characteristic for the given character on the server.
        /// </summary>
        public void BeginLearnCharacteristics(string characteristicName, string selectedCharacterName, Action onFinish)
        {
            // Each request pins the CloudScript revision through SpecificRevision, so the call
            // runs against that revision rather than the live one.
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "StartCharacterUpgrade",
                FunctionParameter = new {ObjectName = characteristicName, SelectedCharacterUpgradeName = selectedCharacterName},
                SpecificRevision = 782
            };

            Action<ExecuteCloudScriptResult> onExecuteSuccessFunc = result =>
            {
                try
                {
                    var rez = result.FunctionResult as JsonObject;
                    // Success means the function returned a JSON object whose "status" is "OK".
                    // Any other shape, including a missing result, counts as a failed upgrade.
                    if (rez != null && rez.ContainsKey("status") && rez["status"].ToString() == "OK")
                    {
                        // onFinish runs from the user-info refresh callback, so callers see the
                        // updated state.
                        PlayFabUserInfoCtrl.UpdateUserInfo(b => onFinish?.Invoke());
                        // The reported level and cost come from the locally cached level, read
                        // right after the refresh is started. A cached level of 0 reports level 2
                        // and the cost at index 1.
                        Metrica.ReportEventUpgradeHero(selectedCharacterName, characteristicName, 
                            PlayFabUpgradeCharacteristicsCtrl.Instance.CharactersUpgrades[selectedCharacterName].characteristics[characteristicName].GetCurrentLevel() + 2, 
                            ChipsUpgradeSystem.ChipsCharacteristicsCosts[PlayFabUpgradeCharacteristicsCtrl.Instance.CharactersUpgrades[selectedCharacterName].characteristics[characteristicName].GetCurrentLevel() + 1]);
                    }
                    else
                    {
                        playFabErrorBlock.gameObject.SetActive(true);
                        playFabErrorText.text = Localization.Get("ErrorOnUpgrade");
                        onFinish?.Invoke();
                    }
                }
                catch (Exception exception)
                {
                    // Parsing or reporting errors are logged, and onFinish still runs so the
                    // caller is not left waiting.
                    Debug.LogError(exception);
                    onFinish?.Invoke();
                }
            };

            // PlayFab-level failures show the raw error text in the error block.
            Action<PlayFabError> onExecuteFailFunc = error =>
            {
                playFabErrorBlock.gameObject.SetActive(true);
                playFabErrorText.text = error.ToString();
                onFinish?.Invoke();
                Debug.LogError(error);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onExecuteSuccessFunc, onExecuteFailFunc);
        }

        public void FinishCharacteristicsLearningByMoney(string characteristicName, string selectedCharacterName, Action onFinish)
        {
            // The key joins characteristic and character name with an underscore, the same form
            // the speed-up window uses for its ads key.
            var key = $"{characteristicName}_{selectedCharacterName}";
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "FinishMoneyUpgrade",
                FunctionParameter = new {UpgradeValueKeyName = key, GroupName = "upgrades"},
                SpecificRevision = 782
            };

            Action<ExecuteCloudScriptResult> onExecuteSuccessFunc = result =>
            {
                try
                {
                    var rez = result.FunctionResult as JsonObject;
                    if (rez != null && rez.ContainsKey("status") && rez["status"].ToString() == "OK")
                    {
                        // The refresh shows the finished upgrade and the currency spent at once.
                        PlayFabUserInfoCtrl.UpdateUserInfo(b => onFinish?.Invoke());
                    }
                    else
                    {
                        // A status other than "OK" shows the finish-by-money error text.
                        playFabErrorBlock.gameObject.SetActive(true);
                        playFabErrorText.text = Localization.Get("ErrorOnFinishUpgradeByMoneys");
                        onFinish?.Invoke();
                    }
                }
                catch (Exception exception)
                {
                    Debug.LogError(exception);
                    onFinish?.Invoke();
                }

            };

            Action<PlayFabError> onExecuteFailFunc = error =>
            {
                playFabErrorBlock.gameObject.SetActive(true);
                playFabErrorText.text = error.ToString();
                onFinish?.Invoke();
                Debug.LogError(error);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onExecuteSuccessFunc, onExecuteFailFunc);
        }

        public void DecreaseCharacteristicsLevel(string characteristicName, string selectedCharacterName, Action onFinish)
        {
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
            {
                FunctionName = "DecreaseCharacteristics",
                FunctionParameter = new {ObjectName = characteristicName, SelectedCharacterUpgradeName = selectedCharacterName},
                SpecificRevision = 782,
            };
            Action<ExecuteCloudScriptResult> onExecuteSuccessFunc = result =>
            {
                try
                {
                    var rez = result.FunctionResult as JsonObject;
                    if (rez != null && rez.ContainsKey("status") && rez["status"].ToString() ==
                        "OK")
                    {
                        PlayFabUserInfoCtrl.UpdateUserInfo(b => onFinish?.Invoke());
                        // Reports the cached current level and the negated cost at that index. At
                        // level 3, this sends 3 and minus the cost at index 3.
                        Metrica.ReportEventUpgradeHero(selectedCharacterName, characteristicName,
                            PlayFabUpgradeCharacteristicsCtrl.Instance.CharactersUpgrades[selectedCharacterName]
                                .characteristics[characteristicName].GetCurrentLevel(),
                            -ChipsUpgradeSystem.ChipsCharacteristicsCosts[
                                PlayFabUpgradeCharacteristicsCtrl.Instance.CharactersUpgrades[selectedCharacterName]
                                    .characteristics[characteristicName].GetCurrentLevel()]);
                    }
                    else
                    {
                        playFabErrorBlock.gameObject.SetActive(true);
                        playFabErrorText.text = Localization.Get("ErrorOnUpgrade");
                        onFinish?.Invoke();
                    }
                }
                catch
                {
                    // Exceptions here end in onFinish without a log entry.
                    onFinish?.Invoke();
                }
            };
            Action<PlayFabError> OnExecuteFailFunc = error =>
            {
                playFabErrorBlock.gameObject.SetActive(true);
                playFabErrorText.text = error.ToString();
                onFinish?.Invoke();
                Debug.LogError(error);
            };
            PlayFabClientAPI.ExecuteCloudScript(request, onExecuteSuccessFunc, OnExecuteFailFunc);
        }

        public void BuyChips(string chipName, int chipsCount, bool withDiscount, Action onFinish)
        {

            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
            {
                FunctionName = "buyChips",
                FunctionParameter = new
                {
                    chipName = chipName,
                    chipsQuantity = chipsCount,
                    withDiscount = withDiscount
                },
                SpecificRevision = 782
            };

            Action<ExecuteCloudScriptResult> onExecuteSuccessFunc = result =>
            {
                try
                {
                    // Chip purchases accept either "Success" or "OK" as the status.
                    if (result.FunctionResult is JsonObject rez && rez.ContainsKey("status") && (rez["status"].ToString() == "Success" || rez["status"].ToString() == "OK"))
                    {
                        // The "money" field holds a JSON string that is parsed again. Its
                        // BalanceChange is applied to the local "MO" balance without a full
                        // refresh.
                        JsonObject money = JsonWrapper.DeserializeObject<JsonObject>(rez["money"].ToString());
                        int changedMoneyAmount = Convert.ToInt32(money["BalanceChange"]);
                        PlayFabUserInfoCtrl.UpdateCurrency("MO", changedMoneyAmount);
                        // When the local inventory cannot be adjusted in place, the full inventory
                        // is reloaded and onFinish runs from that callback. The return keeps
                        // onFinish from being called a second time below.
                        if (!PlayFabInventoryCtrl.ChangeItemsCount(chipName, chipsCount))
                        {
                            PlayFabInventoryCtrl.UpdateInventory(b => onFinish?.Invoke());
                            return;
                        }
                    }
                    else
                    {
                        playFabErrorBlock.gameObject.SetActive(true);
                        playFabErrorText.text = Localization.Get("ErrorOnUpgrade");
                    }
                    // Reached both after a local update and after an unmatched status, so failures
                    // still hand control back.
                    onFinish?.Invoke();
                }
                catch
                {
                    onFinish?.Invoke();
                }
            };

            Action<PlayFabError> OnExecuteFailFunc = error =>
            {
                playFabErrorBlock.gameObject.SetActive(true);
                playFabErrorText.text = error.ToString();
                onFinish?.Invoke();
                Debug.LogError(error);
            };
            PlayFabClientAPI.ExecuteCloudScript(request, onExecuteSuccessFunc, OnExecuteFailFunc);
        }

        public void ImmediatelyUpgradeCharacteristics(string characteristicName, string selectedCharacterName, Action onFinish)
        {
            // Same key form as FinishCharacteristicsLearningByMoney. The request also sends the
            // character name as its own parameter.
            var key = $"{characteristicName}_{selectedCharacterName}";
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "ImmediateFinishUpgradeByMoney",
                FunctionParameter = new {UpgradeValueKeyName = key, GroupName = "upgrades", selectedCharacterName },
                SpecificRevision = 782
            };

            Action<ExecuteCloudScriptResult> onExecuteSuccessFunc = result =>
            {
                try
                {
                    var rez = result.FunctionResult as JsonObject;
                    if (rez != null && rez.ContainsKey("status") && rez["status"].ToString() == "OK")
                    {
                        // On success, the refreshed user info carries the finished upgrade, and
                        // onFinish runs from that callback.
                        PlayFabUserInfoCtrl.UpdateUserInfo(b => onFinish?.Invoke());
                    }
                    else
                    {
                        playFabErrorBlock.gameObject.SetActive(true);
                        playFabErrorText.text = Localization.Get("ErrorOnFinishUpgradeByMoneys");
                        onFinish?.Invoke();
                    }
                }
                catch (Exception exception)
                {
                    Debug.LogError(exception);
                    onFinish?.Invoke();
                }

            };

            Action<PlayFabError> onExecuteFailFunc = error =>
            {
                playFabErrorBlock.gameObject.SetActive(true);
                playFabErrorText.text = error.ToString();
                onFinish?.Invoke();
                Debug.LogError(error);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onExecuteSuccessFunc, onExecuteFailFunc);
        }
    }
}

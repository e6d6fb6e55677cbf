/*
 * Reports player analytics to AppMetrica: it activates the SDK with a production or test key,
 * keeps a user profile in step with PlayFab data, and sends named events whose parameters are
 * built from anonymous objects by reflection. ReportEvent copies the last sent profile values into
 * every event's parameters, so events only carry profile fields after UpdateProfileValues has run
 * for the current PlayFab ID. The battle count in those fields is adjusted by battles counted
 * locally since then. Currency events funnel through ReportCurrencyCommon, which turns categories,
 * the item and the open screens into slash-joined camel-case strings. Profile updates and events
 * are skipped for load-test bots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core.Shared.GameLogic;
using PlayFab.ClientModels;
using SolleTia.BackEnd.Inventory;
using System.Linq;
using Shared.Models;
using UnityEngine.Purchasing;
using System.Text.RegularExpressions;
using PlayFab;

namespace Core.Metrica
{
  public class Metrica : AppMetrica
  {
    /// <summary>
    /// When set, SetupMetrica uses the production API key; otherwise it uses the test key.
    /// </summary>
    [SerializeField, Header("Extention")]
    public bool IsProductionBuild = false;

    /// <summary>
    /// Profile ID last passed to SetUserProfileID; FillProfileValues adds profile fields to events
    /// only while it equals the current PlayFab ID.
    /// </summary>
    private static string ProfileIdSetted = null;
    /// <summary>
    /// Values sent by the last UpdateProfileValues. They are used both to send only changed values
    /// next time and to fill event parameters, and they are null until the first send for a
    /// profile.
    /// </summary>
    private static Dictionary<string, object> lastProfileValues;
    /// <summary>
    /// Battles counted locally by IncrementBattleCount and added on top of the server match
    /// statistic.
    /// </summary>
    private static int UnconfirmedBattles = 0;
    /// <summary>
    /// Snapshot of UnconfirmedBattles taken when the profile values were built, so
    /// FillProfileValues can add only the battles counted after that.
    /// </summary>
    private static int UnconfirmedBattlesAtValues = 0;

    private const string API_KEY_PRODUCTION = "YOUR_APPMETRICA_PRODUCTION_API_KEY";
    private const string API_KEY_TEST = "YOUR_APPMETRICA_TEST_API_KEY";
    /// <summary>
    /// Seconds of inactivity after which AppMetrica starts a new session.
    /// </summary>
    private const int SESSION_TIMEOUT = 300;
    /// <summary>
    /// Profile keys containing this text, which are the two currency balances, are left out of
    /// event parameters.
    /// </summary>
    private const string ignoreProfileKeysSubstring = "currency_balance";

    /// <summary>
    /// Sent unchanged as the reg_date profile value.
    /// </summary>
    public static string CreatedAccount;
    /// <summary>
    /// Joined with '/' into the social profile value.
    /// </summary>
    public static List<string> LinkedAccount = new List<string>();

    private static bool payer; // платит ли пользователь

    #region Events

    /// <summary>
    /// Sent as the source of currency events after lowercasing and FormatToCamelCase, so
    /// WORKSHOPCRAFTSTART is sent as Workshopcraftstart.
    /// </summary>
    public enum CurrencyCategory
    {
      CALIBRATE,
      SKIP,
      SHOP,
      BATTLE,
      FREEBIE,
      OTHER,
      WORKSHOPCRAFTSTART,
      WORKSHOPSKIP,
      UPGRADE
    }

    #endregion // Events

    protected override void SetupMetrica()
    {
      string uuid = IsProductionBuild ? API_KEY_PRODUCTION : API_KEY_TEST;

      YandexAppMetricaConfig config = new YandexAppMetricaConfig(uuid)
      {
        SessionTimeout = SESSION_TIMEOUT,
        Logs = Logs,
        HandleFirstActivationAsUpdate = HandleFirstActivationAsUpdate,
        AppVersion = Client.PlayFabSessionController.PlayFabConnectionData.BuildVersion
      };

      config.LocationTracking = LocationTracking;

      // Unity's location service is started before activation only when location tracking is
      // enabled.
      if (LocationTracking)
      {
        Input.location.Start();
      }

      AppMetrica.Instance.ActivateWithConfiguration(config);
      ProcessCrashReports();
    }

    #region Profile

    /// <summary>
    /// Asks PlayFab which segments the player is in and sets payer when one is named Payers. The
    /// result arrives asynchronously, so a profile update made before the callback still sends the
    /// previous payer value.
    /// </summary>
    public static void GetPlayerSegments()
    {
      Action<GetPlayerSegmentsResult> OnSuccess = (GetPlayerSegmentsResult result) =>
      {
        if ((result == null) || (result.Segments == null))
        {
          return;
        }

        GetSegmentResult segmentResult = result.Segments.Find(seg => seg.Name.Equals("Payers"));

        payer = (segmentResult != null);
      };

      // A failure leaves payer unchanged; it is logged and passed to the shared PlayFab error
      // handler.
      Action<PlayFabError> OnFailure = error =>
      {
        Debug.LogError("GetPlayerSegments: " + error.ErrorMessage);
        SolleTia.BackEnd.PlayFabErrorCtrl.onError(error);
      };


      GetPlayerSegmentsRequest request = new GetPlayerSegmentsRequest();
      PlayFabClientAPI.GetPlayerSegments(request, OnSuccess, OnFailure);
    }

    /// <summary>
    /// Counts a battle that is not yet in the server statistic; it appears in the next profile
    /// update and, through FillProfileValues, in events.
    /// </summary>
    public static void IncrementBattleCount()
    {
      UnconfirmedBattles++;
    }

    /// <summary>
    /// Forgets locally counted battles, both the running total and its snapshot.
    /// </summary>
    public static void DropBattleCount()
    {
      UnconfirmedBattles = 0;
      UnconfirmedBattlesAtValues = 0;
    }

    /// <summary>
    /// Builds the current profile values and sends AppMetrica only what it needs: every value on
    /// the first send after a profile ID is set, and later only the keys whose value changed since
    /// the last call.
    /// </summary>
    public static void UpdateProfileValues()
    {
      if (!IsEnabled())
      {
        return;
      }

      string userPlayfabID = SolleTia.BackEnd.PlayFabCtrl.PlayFabId;
      // Nothing is sent until a PlayFab ID exists and user info has loaded; an unknown load state
      // counts as not loaded.
      bool isValid = !String.IsNullOrEmpty(userPlayfabID) && (SolleTia.BackEnd.PlayFabBasicLoader.Instance.UserInfoResult.GetValueOrDefault(false));
      if (!isValid)
      {
        return;
      }

      // A new or different player resets the diff base and the battle counters, so the pass below
      // sends a full profile for that ID.
      if (String.IsNullOrEmpty(ProfileIdSetted) || ProfileIdSetted != userPlayfabID)
      {
        AppMetrica.Instance.SetUserProfileID(userPlayfabID);

        lastProfileValues = null;
        DropBattleCount();

        Debug.LogAnalytics($"AppMetrica SetUserProfileID = {userPlayfabID}");

        ProfileIdSetted = userPlayfabID;
      }

      // The battles entry adds locally counted battles to the server statistic and, in the same
      // expression, stores that count in UnconfirmedBattlesAtValues: a statistic of 10 with 2
      // local battles sends 12 and records 2. hard_currency_balance reads MO and
      // soft_currency_balance reads GD.
      Dictionary<string, object> profileValues = new Dictionary<string, object>
      {
        ["profileID"] = userPlayfabID,
        ["level"] = SolleTia.BackEnd.PlayFabUserInfoCtrl.currentLevel + 1,
        ["battles"] = SolleTia.BackEnd.PlayFabUserInfoCtrl.GetStatistic(SolleTia.BackEnd.PlayFabUserInfoCtrl.STAT_CODE_MATCH_COUNT) + (UnconfirmedBattlesAtValues = UnconfirmedBattles),
        ["hard_currency_balance"] = SolleTia.BackEnd.PlayFabUserInfoCtrl.GetCurrency("MO"),
        ["soft_currency_balance"] = SolleTia.BackEnd.PlayFabUserInfoCtrl.GetCurrency("GD"),
        ["ranking"] = SolleTia.BackEnd.PlayFabUserInfoCtrl.rank / 1000 + 1,
        ["reg_date"] = CreatedAccount,
        ["payer"] = payer,
        ["workshop_lvl"] = SolleTia.BackEnd.PlayFabWorkshopCtrl.PlayerData.Level + 1
      };

      // Linked accounts become one slash-joined string: accounts A and B give A/B, and an empty
      // list gives an empty string.
      string linkedAccounts = String.Empty;
      foreach (string account in LinkedAccount)
      {
        if (String.IsNullOrEmpty(linkedAccounts))
        {
          linkedAccounts += account;
        }
        else
        {
          linkedAccounts += $"/{account}";
        }
      }

      profileValues["social"] = linkedAccounts;

      YandexAppMetricaUserProfile profile = new YandexAppMetricaUserProfile();

      foreach (KeyValuePair<string, object> profileValue in profileValues)
      {
        // First send: numbers and the payer flag overwrite any stored value. Social and the other
        // string keys (profileID, ranking, reg_date) use WithValueIfUndefined, so they only fill a
        // value the profile does not have yet.
        if (lastProfileValues == null)
        {
          switch (profileValue.Key)
          {
            case "social":
              profile.Apply(YandexAppMetricaAttribute.CustomString(profileValue.Key).WithValueIfUndefined($"{profileValue.Value}"));
              break;
            case "battles":
            case "level":
              // The first send for a profile carries the full level and battle values, so they are
              // set, not added.
              profile.Apply(YandexAppMetricaAttribute.CustomNumber(profileValue.Key).WithValue(Convert.ToDouble(profileValue.Value)));
              break;
            case "hard_currency_balance":
            case "soft_currency_balance":
            case "workshop_lvl":
              profile.Apply(YandexAppMetricaAttribute.CustomNumber(profileValue.Key).WithValue(Convert.ToDouble(profileValue.Value)));
              break;
            case "payer":
              profile.Apply(YandexAppMetricaAttribute.CustomBoolean(profileValue.Key).WithValue(payer));
              break;
            default:
              profile.Apply(YandexAppMetricaAttribute.CustomString(profileValue.Key).WithValueIfUndefined($"{profileValue.Value}"));
              break;
          }
        }
        else
        {
          // Later sends compare against the previous values with Equals on the boxed values, and
          // send each changed key as a custom string whatever type it had on the first send.
          if (!lastProfileValues.ContainsKey(profileValue.Key) || (!lastProfileValues[profileValue.Key].Equals(profileValue.Value)))
          {
            profile.Apply(YandexAppMetricaAttribute.CustomString(profileValue.Key).WithValue($"{profileValue.Value}"));
          }
        }
      }

      // Nothing is reported when no key changed.
      if (profile.GetUserProfileUpdates().Count > 0)
      {
        AppMetrica.Instance.ReportUserProfile(profile);
      }

      // Stored after reporting, so the next call diffs against these values and events read them.
      lastProfileValues = profileValues;
    }

    #endregion // Profile

    /// <summary>
    /// False for load-test bots, which turns off both profile updates and events.
    /// </summary>
    public static bool IsEnabled()
    {
      return !Core.LoadTestBots.LoadTestBotsHandler.IsLoadTestBot;
    }

    /// <summary>
    /// Copies the last sent profile values into an event's parameters, overwriting keys with the
    /// same name, but only when the profile was set for the current PlayFab ID.
    /// </summary>
    private static void FillProfileValues(Dictionary<string, object> parametres)
    {
      if (String.IsNullOrEmpty(ProfileIdSetted) || ProfileIdSetted != SolleTia.BackEnd.PlayFabCtrl.PlayFabId)
      {
        return;
      }

      foreach (KeyValuePair<string, object> v in lastProfileValues)
      {
        if (v.Key == "battles")
        {
          // The battle count is corrected for battles counted since the values were sent: a stored
          // 12 with snapshot 2, and UnconfirmedBattles now 4, gives 14.
          parametres[v.Key] = (int)v.Value + (UnconfirmedBattles - UnconfirmedBattlesAtValues);
        }
        else
        {
          if (v.Key.IndexOf(ignoreProfileKeysSubstring) == -1)
          {
            parametres[v.Key] = v.Value;
          }
        }
      }
    }

    #region Send Events

    /// <summary>
    /// The caller's dictionary is filled in place with profile values before sending; a null one is
    /// replaced by a new dictionary.
    /// </summary>
    public static void ReportEvent(string message, Dictionary<string, object> parameters = null)
    {
      if (!IsEnabled())
      {
        return;
      }

      if (parameters == null)
      {
        parameters = new Dictionary<string, object>();
      }

      FillProfileValues(parameters);

      // Exceptions from the SDK are logged and do not reach the caller.
      try
      {
        AppMetrica.Instance.ReportEvent(message, parameters);
      }
      catch (Exception e)
      {
        Debug.LogErrorAnalytics($"AppMetrica BROCKEN: {e}");
      }
    }

    /// <summary>
    /// Asks AppMetrica to send its buffered events now; errors are logged instead of thrown.
    /// </summary>
    public static void SendEventsBuffer()
    {
      try
      {
        AppMetrica.Instance.SendEventsBuffer();
      }
      catch (Exception e)
      {
        Debug.LogErrorAnalytics($"AppMetrica SendEventsBuffer: {e}");
      }
    }

    /// <summary>
    /// Sends an event at most once for this PlayerPrefs store, keyed by message and subkey. The key
    /// is written and saved before ReportEvent runs, so the event also counts as sent when
    /// ReportEvent skips it for a load-test bot.
    /// </summary>
    public static void ReportUniqueEvent(string message, object parameters, string uniqueSubkey)
    {
      string key = $"UniqueEvent-{message}-{uniqueSubkey}";

      if (!PlayerPrefs.HasKey(key))
      {
        PlayerPrefs.SetInt(key, 0x01);
        PlayerPrefs.Save();

        ReportEvent(message, parameters);
      }
    }

    /// <summary>
    /// Turns an object's public properties into parameters by reflection. Only string, int, float
    /// and double properties are kept, so bool and other types are dropped, and a property whose
    /// getter throws is skipped.
    /// </summary>
    public static void ReportEvent(string message, object parameters)
    {
      var parametresDictionary = new Dictionary<string, object>();

      foreach (var property in parameters.GetType().GetProperties())
      {
        if (property.PropertyType == typeof(string) || property.PropertyType == typeof(int) ||
            property.PropertyType == typeof(float) || property.PropertyType == typeof(double))
        {
          try
          {
            parametresDictionary.Add(property.Name, property.GetValue(parameters));
          }
          catch (Exception) { };
        }
      }

      ReportEvent(message, parametresDictionary);
    }

    /// <summary>
    /// When the item has an excess parts price above zero, that price is reported with a duplicate
    /// category added; otherwise the catalog item's bundled currencies are reported.
    /// </summary>
    public static void ReportEventCurrencyFrom(ItemInstance item, string itemid, CurrencyCategory common, params string[] itemcategory)
    {
      if (item == null)
      {
        return;
      }

      CatalogItem ci = SolleTia.BackEnd.PlayFabCatalogsCtrl.GetCatalogItem(item.CatalogVersion, item.ItemId);
      var excessPartsPrice = SolleTia.BackEnd.PlayFabPurchaseCtrl.GetExcessPartsPrice(item, true);

      if (excessPartsPrice.Value > 0)
      {
        ReportEventCurrencyFrom(excessPartsPrice, itemid, common, itemcategory.Concat(new string[] { "duplicate" }).ToArray());
      }
      else
      {
        ReportEventCurrencyFrom(ci, itemid, common, itemcategory);
      }
    }

    public static void ReportEventCurrencyFrom(CatalogItem ct, string itemid, CurrencyCategory common, params string[] itemcategory)
    {
      // An item with no bundle passes null, which the dictionary overload ignores.
      ReportEventCurrencyFrom(ct.Bundle?.BundledVirtualCurrencies, itemid, common, itemcategory);
    }

    public static void ReportEventHardCurrency(int value, string itemid, CurrencyCategory common, params string[] itemcategory)
    {
      ReportCurrencyCommon("hard_currency", value, itemid, common, itemcategory);
    }

    public static void ReportEventSoftCurrency(int value, string itemid, CurrencyCategory common, params string[] itemcategory)
    {
      ReportCurrencyCommon("soft_currency", value, itemid, common, itemcategory);
    }

    /// <summary>
    /// Only MO and GD amounts above zero are reported; other currency codes and zero amounts
    /// produce no event.
    /// </summary>
    public static void ReportEventCurrencyFrom(KeyValuePair<string, uint> pair, string itemid, CurrencyCategory common,
      params string[] itemcategory)
    {
      if (pair.Key == "MO" || pair.Key == "GD")
      {
        if (pair.Value > 0)
        {
          ReportEventCurrency(pair.Key, (int)pair.Value, itemid, common, itemcategory);
        }
      }
    }

    /// <summary>
    /// The level is sent as text padded to two digits, so 7 becomes level_07.
    /// </summary>
    public static void ReportEventLevelUp(int newLevel)
    {
      ReportEvent("level_up",
                  new { level = string.Format("level_{0:D2}", newLevel) });
    }

    public static void ReportEventPurchase(CatalogItem item, Product product)
    {
      string currencyCode = product.metadata.isoCurrencyCode;
      double productPrice = Decimal.ToDouble(product.metadata.localizedPrice);
      string productId = product.definition.storeSpecificId;
      // The RM price is divided by 100, so 499 becomes 4.99.
      double currencyPriceInReal = ((float)item.VirtualCurrencyPrices["RM"]) / 100f;

      ReportEvent("transaction",
                  new { sum = productPrice, curr = currencyCode, currency_price_in_real = currencyPriceInReal, itemPurchased = productId });
    }

    public static void ReportEventCurrencyFrom(Dictionary<string, uint> currencies, string itemid, CurrencyCategory common, params string[] itemcategory)
    {
      if (currencies != null)
      {
        foreach (var pair in currencies)
        {
          ReportEventCurrencyFrom(pair, itemid, common, itemcategory);
        }
      }
    }

    /// <summary>
    /// Maps MO to the hard_currency event and GD to soft_currency; any other code returns without
    /// reporting.
    /// </summary>
    public static void ReportEventCurrency(string currency, int value, string itemid, CurrencyCategory common, params string[] itemcategory)
    {
      string name;

      switch (currency)
      {
        case "MO":
          name = "hard_currency";
          break;

        case "GD":
          name = "soft_currency";
          break;

        default:
          return;
      }

      ReportCurrencyCommon(name, value, itemid, common, itemcategory);
    }

    /// <summary>
    /// Each category may hold several parts separated by '/', null categories add nothing, and the
    /// item comes last; every part goes through FormatToCamelCase. Categories {shop/bundle,
    /// duplicate} with item gun_01 give itemid Shop/Bundle/Duplicate/Gun01, and source SHOP gives
    /// Shop.
    /// </summary>
    protected static void ReportCurrencyCommon(string name, int value, string item, CurrencyCategory common, params string[] itemcategory)
    {
      var itemIdList = new List<string>();
      Array.ForEach(itemcategory, c => itemIdList.AddRange(c?.Split('/') ?? new string[] { }));
      itemIdList.Add(item);

      string itemId = GetFormatedAndCombine(itemIdList);
      string context = GetScreenContext();
      string source = FormatToCamelCase(common.ToString().ToLower());

      ReportEvent(name,
                  new { itemid = itemId, context = context, value = value, source = source });
    }

    public static void ReportEventShopEnter(string source)
    {
      source = FormatToCamelCase(source);

      ReportEvent("shop_enter",
                  new { source = source });
    }

    /// <summary>
    /// Empty steps are ignored. A unique event is keyed by the step, or by step plus account type,
    /// so each combination is sent once; the buffer is then sent right away.
    /// </summary>
    public static void ReportEventInstallation(string step, string accountType = null, bool unique = true)
    {
      if (String.IsNullOrEmpty(step))
      {
        return;
      }

      if (String.IsNullOrEmpty(accountType))
      {
        if (unique)
        {
          ReportUniqueEvent("installation",
                            new { step },
                            step);
        }
        else
          ReportEvent("installation",
                      new { step });
      }
      else
      {
        if (unique)
        {
          ReportUniqueEvent("installation",
                            new { step, accountType },
                            step + accountType);
        }
        else
          ReportEvent("installation",
                      new { step, accountType });
      }

      SendEventsBuffer();
    }

    public static void ReportEventTutorial(string step)
    {
      if (String.IsNullOrEmpty(step))
      {
        return;
      }

      // Steps containing WorkShop go to workshop_tutorial and may repeat; every other step is sent
      // once as tutorial.
      if (step.Contains("WorkShop")) {
        ReportEventWorkshopTutorial(step);
      }
      else  {
        ReportUniqueEvent("tutorial",
                          new { step },
                          step);
      }

      SendEventsBuffer();
    }

    public static void ReportEventBattleFinish(string battle_id, string player_result, int duration, string hero, int damage,
      int kills, int deaths, string game_mode, string finish_reason, string end_type,
      int place_in_team, int xp_reward, int soft_raward)
    {
      ReportEvent("player_battle_finish",
                      new
                      {
                        battleId = battle_id,
                        playerResult = player_result,
                        duration = duration,
                        hero = hero,
                        damage = damage,
                        kills = kills,
                        deaths = deaths,
                        game_mode = game_mode,
                        finish_reason = finish_reason,
                        end_type = end_type,
                        place_in_team = place_in_team,
                        xp_reward = xp_reward,
                        soft_reward = soft_raward
                      });
    }

    public static void ReportEventPlayGamesConnect()
    {
      // A null literal binds to the dictionary overload, which replaces it with an empty
      // dictionary; the object overload would call GetType on null.
      ReportEvent("play_games_connect", null);
    }

    /// <summary>
    /// Each content entry is reduced to a short form and joined with '/'. An entry containing '#'
    /// has ':' turned into '_' and '#' removed, one with only ':' keeps the text after the first
    /// ':', and any other entry gives an empty part. {a:b#c, x:y} gives a_bc/y.
    /// </summary>
    public static void ReportEventOffer(string offer_name, int offer_price, string offer_type, string offer_subtype, string[] content,
      int offer_duration, int offer_purchase_time, string offer_action)
    {
      string contentStr = String.Empty;
      foreach (string entry in content)
      {
        string s = String.Empty;

        if (entry.Contains("#"))
        {
          s = entry.Replace(":", "_").Replace("#", String.Empty);
        }
        else if (entry.Contains(":"))
        {
          s = entry.Substring(entry.IndexOf(':') + 1);
        }

        if (String.IsNullOrEmpty(contentStr))
        {
          contentStr += s;
        }
        else
        {
          contentStr += $"/{s}";
        }
      }

      ReportEvent("offer", new
      {
        offer_name = offer_name,
        offer_price = offer_price,
        offer_type = offer_type,
        offer_subtype = offer_subtype,
        content = contentStr,
        offer_duration = offer_duration,
        offer_purchase_time = offer_purchase_time,
        offer_action = offer_action
      });
    }

    public static void ReportEventBattlePerformance(int avg_fps, int min_fps,
      int median_fps, int avg_ping, int max_ping, string battle_id, string graphic_settings)
    {
      ReportEvent("battle_performance", new
      {
        avg_fps = avg_fps,
        min_fps = min_fps,
        median_fps = median_fps,
        avg_ping = avg_ping,
        max_ping = max_ping,
        battle_id = battle_id,
        graphic_settings = graphic_settings
      });
    }

    public static void ReportPerkInstall(string perk_name, string changing_perk)
    {
      ReportEvent("perk_install", new
      {
        perk_name = perk_name,
        changing_perk = changing_perk
      });
    }

    public static void ReportSocialConnect(string social_name, string action)
    {
      ReportEvent("social_connect", new
      {
        social_name = social_name,
        action = action
      });
    }

    public static void ReportChangeName()
    {
      ReportEvent("nick_change", "ИзменениеНикнейма");
    }

    public static void ReportEventRateUs (string rate_result = null, string show_reason = null)
    {
      // Nothing is sent when both arguments are null; when only show_reason or only rate_result is
      // set, that one field is sent.
      if ((rate_result == null) && show_reason == null)
      {
        return;
      }

      if (rate_result == null)
      {
        ReportEvent("rate_us", new
        {
          show_reason = show_reason
        });

        return;
      }

      if (show_reason == null)
      {
        ReportEvent("rate_us", new
        {
          rate_result = rate_result
        });
      }
    }

    /// <summary>
    /// Builds slash-joined lists over the player's in-game characters: the third ability of each
    /// (or none), the names of unexpired gun perks with their remaining whole seconds, and the
    /// character keys. Abilities and character keys are read from the same dictionary, so their
    /// entries line up.
    /// </summary>
    public static void ReportEventBattleStart()
    {
      Dictionary<string, InGameCharacterModel> InGameCharacters = Client.Game.Data.Users.GetCurrent().InGameUserModel.InGameCharacters;
      string abilities = String.Empty;
      string perksName = String.Empty;
      string perksCoutns = String.Empty;

      var equips = InGameCharacters.Values.Select(model => model.PlayerEquipment);
      foreach (var equip in equips)
      {
        if (String.IsNullOrEmpty(abilities))
        {
          abilities += equip.Abilities.Length < 3 ? "none" : equip.Abilities.ElementAt(2);
        }
        else
        {
          abilities += equip.Abilities.Length < 3 ? "/none" : $"/{equip.Abilities.ElementAt(2)}";
        }

        foreach (var gun in equip.Guns)
        {
          var item = SolleTia.BackEnd.PlayFabInventoryCtrl.GetItemById(gun.Prototype);
          // Guns whose prototype is not found in the inventory contribute no perks.
          if (item == null)
          {
            continue;
          }

          var gunData = new PlayFabInventoryGuns.GunData(item);
          foreach (var perk in gunData.ActivePerks)
          {
            // Perks whose expiration is before the server time are left out of both perk lists, so
            // names and counters stay paired.
            if (((perk.expirationDate - SolleTia.BackEnd.PlayFabCtrl.ServerTime).TotalSeconds < 0))
            {
              continue;
            }

            if (String.IsNullOrEmpty(perksName))
            {
              perksName += perk.Name;
            }
            else
            {
              perksName += $"/{perk.Name}";
            }

            if (String.IsNullOrEmpty(perksCoutns))
            {
              // Remaining time is truncated to whole seconds, so 90.7 seconds becomes 90.
              perksCoutns += (int)(perk.expirationDate - SolleTia.BackEnd.PlayFabCtrl.ServerTime).TotalSeconds;
            }
            else
            {
              perksCoutns += $"/{(int)(perk.expirationDate - SolleTia.BackEnd.PlayFabCtrl.ServerTime).TotalSeconds}";
            }
          }
        }
      }

      string heroesMetric = String.Empty;
      foreach (string level in InGameCharacters.Keys)
      {
        if (String.IsNullOrEmpty(heroesMetric))
        {
          heroesMetric += level;
        }
        else
        {
          heroesMetric += $"/{level}";
        }
      }

      string matchType = SharedSingletons.GameTypeHandler.CurrentGameMatchType.ToString();
      string matchId = Client.UnityNetworkController.ConnectionControllerClient.LobbyId;

      ReportEvent("player_battle_start", new
      {
        matchId = matchId,
        characters = heroesMetric,
        abilities = abilities,
        matchType = matchType,
        perksName = perksName,
        perksCounter = perksCoutns
      });
    }

    public static void ReportEventHeroSpawn(string hero, string abilities, string abilities_count, string used_weapons, int first_aid_kit, string consumables,
          string consumables_count, string battle_id, int damage, int incoming_damage, bool hard_respawn,
          string support, string support_count, string hero_stats, string used_weapons_level, int coins, int spawn_count)
    {
      ReportEvent("hero_spawn", new
      {
        hero = hero,
        abilities = abilities,
        abilities_count = abilities_count,
        used_weapons = used_weapons,
        first_aid_kit = first_aid_kit,
        consumables = consumables,
        consumables_count = consumables_count,
        battle_id = battle_id,
        damage = damage,
        incoming_damage = incoming_damage,
        hard_respawn = hard_respawn,
        support = support,
        support_count = support_count,
        hero_stats = hero_stats,
        used_weapons_level = used_weapons_level,
        coins = coins,
        spawn_count = spawn_count
      });
    }

    public static void ReportEventQuests(string quest_id, string action)
    {
      string quest_type = "Daily_quest";
      ReportEvent("quest_action", new
      {
        quest_id = quest_id,
        quest_type = quest_type,
        action = action
      });
    }

    public static void ReportEventWorkshopLevelUp(int workshop_lvl)
    {
      ReportEvent("workshop_level_up", new
      {
        workshop_lvl = workshop_lvl
      });
    }

    public static void ReportEventWorkshopCraftStart(int workshop_lvl, int slot, string craft_item,
              string category, string currency, int price)
    {
      ReportEvent("workshop_craft_start", new
      {
        workshop_lvl = workshop_lvl,
        slot = slot,
        craft_item = craft_item,
        category = category,
        currency = currency,
        price = price
      });
    }

    public static void ReportEventButtonClickBattle()
    {
      Metrica.ReportEvent("button_click_battle");
    }

    public static void ReportEventUpgradeHero(string hero_name, string upgrade_type, int upgrade_level, int upgrade_cost)
    {
      ReportEvent("upgrade_hero", new
      {
        hero_name =   hero_name,
        upgrade_type = upgrade_type,
        upgrade_level = upgrade_level,
        upgrade_cost = upgrade_cost
      });
    }

    public static void ReportEventUpgradeEquip(string equip_category, string equip_name, int upgrade_level, int upgrade_cost)
    {
      ReportEvent("upgrade_equip", new
      {
        equip_category = equip_category,
        equip_name = equip_name,
        upgrade_level= upgrade_level,
        upgrade_cost  = upgrade_cost
      });
    }

    public static void ReportEventWorkshopSkip(int workshop_lvl, string craft_item, string skip_type, int skip_start_time, int skip_finish_time = 0)
    {
      ReportEvent("workshop_skip", new
      {
        workshop_lvl = workshop_lvl,
        craft_item = craft_item,
        skip_type = skip_type,
        skip_start_time = skip_start_time,
        skip_finish_time = skip_finish_time
      });
    }

    public static void ReportEventWorkshopCraftFinish(int workshop_lvl, int slot, string craft_item, string category,
              int craft_time, int craft_click_time)
    {
      ReportEvent("workshop_craft_finish", new
      {
        workshop_lvl = workshop_lvl,
        slot = slot,
        craft_item = craft_item,
        category = category,
        craft_time = craft_time,
        craft_click_time = craft_click_time
      });
    }

    public static void ReportEventWorkshopTutorial(string step)
    {
      ReportEvent("workshop_tutorial", new
      {
        step = step
      });
    }
    #endregion // Send Events

    #region Utility

    /// <summary>
    /// During a battle, only the battle manager object's name is used; otherwise the names of the
    /// windows from WindowManager are used, formatted and joined like item IDs.
    /// </summary>
    public static string GetScreenContext()
    {
      List<string> list = new List<string>();
      GameObject[] windowsContext = global::UI.UGUI.WindowManager.GetWindowsContext();
      if (Assets.Scripts.UI.Patterns.SingletonMonobehaviour<Assets.Scripts.UI.Common.UIBattleManager>.Instance != null)
      {
        list.Add((Assets.Scripts.UI.Patterns.SingletonMonobehaviour<Assets.Scripts.UI.Common.UIBattleManager>.Instance).name);
      }
      else
      {
        list.AddRange(windowsContext.Select(screen => screen.name));
      }
      return GetFormatedAndCombine(list);
    }

    private static string GetFormatedAndCombine(List<string> list)
    {
      // Null or empty names are dropped before formatting, because Regex.Replace throws on null.
      IEnumerable<string> formatedList = list.Where(IsNotNullOrEmpty).Select(FormatToCamelCase);
      return string.Join("/", formatedList);
    }

    private static bool IsNotNullOrEmpty(string s) => !string.IsNullOrEmpty(s);

    /// <summary>
    /// Removes every run of non-alphanumeric characters, including a leading one, and uppercases
    /// the character after each run as well as the first character. shop_enter becomes ShopEnter,
    /// __main menu becomes MainMenu, and a trailing run simply disappears.
    /// </summary>
    public static string FormatToCamelCase(string str)
    {
      return Regex.Replace(str, @"(^[^A-Za-z\d]*|[^A-Za-z\d]+)([A-Za-z\d]?)",
                new MatchEvaluator(m => m.Groups[2].ToString().ToUpper()));
    }

    #endregion // Utility
  }
}

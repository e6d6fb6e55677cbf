/*
 * Holds gun prototypes read from a backend catalog in a static dictionary keyed by item id. Awake
 * fills the dictionary and subscribes to catalog updates. Each update of the catalog named "5"
 * rebuilds it, keeping only items of class "Gun", and OnDestroy unsubscribes. GetGun returns a
 * stored prototype, or a default GunPrototype for an unknown or empty id, logging the miss except
 * in local games.
 */
using Core;
using System.Collections.Generic;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using Shared.Core.PlayerGuns;
using Shared.Models;
using UnityEngine;
using static Core.Client;

public class GunManager : MonoBehaviour {
    public static string DEFAULT_GUN_ID = "Gun-Hands";
    public static string GUN_SWORD_ID = "Gun-Sword";
    public static string GUN_HAMMER_ID = "Gun-Hummer";
    public static string GUN_SHOTGUN_ID = "Gun-Shotgun";
    public static string GUN_SMG_ID = "Gun-SMG";

    private static Dictionary<string, GunPrototype> prototypes = new Dictionary<string, GunPrototype>();

    public static bool ContainsGun(string id)
    {
        return prototypes.ContainsKey(id);
    }

    /// <summary>
    /// Возвращает прототип заготовленного пистолета
    /// </summary>
    /// <param name="id">Индификатор пистолета</param>
    /// <returns>Если ключ содержится в прототипах и имя пистолета не пустое - возвращает прототип пистолета, в ином случае сообщает об ошибке и возвращает пустую структуру</returns>
    public static GunPrototype GetGun(string id)
    {
		if (!string.IsNullOrEmpty (id) && prototypes.ContainsKey (id)) {
			return prototypes [id];
		} else {
            // In local games a missing prototype is returned silently.
            if (!PlayFabSessionController.GameType.Equals(Core.GameType.GameTypes.LocalGame))
            {
                Core.Debug.LogError("You try find unknown GunPrototype: " + id);
            }
			return new GunPrototype ();
		}
    }

    private void OnUpdateCatalog(string catalogName)
    {
        if (catalogName == "5")
        {
            ParcePlayFabCatalog();
        }
    }

    private void ParcePlayFabCatalog()
    {
        // The dictionary is static, so clearing it here affects every reader. It also stays filled
        // after this component is destroyed.
        prototypes.Clear();
        List<CatalogItem> cat = PlayFabCatalogsCtrl.GetCatalog("5");
        foreach (CatalogItem item in cat)
        {
            if (item.ItemClass != "Gun")
            {
                continue;
            }
            // Dictionary.Add throws if the catalog lists the same item id twice.
            prototypes.Add(item.ItemId, new GunPrototype(item));
        }
    }

    private void Awake()
    {
        PlayFabCatalogsCtrl.onUpdateCatalog += OnUpdateCatalog;
        ParcePlayFabCatalog();
    }

    private void OnDestroy()
    {
        PlayFabCatalogsCtrl.onUpdateCatalog -= OnUpdateCatalog;
    }
}

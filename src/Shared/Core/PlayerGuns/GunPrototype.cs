/*
 * Builds a description of a gun from a PlayFab catalog item by parsing the item's CustomData JSON
 * and reading a nested GunInfo object. Each stat (damage, clip size, reloading, durability, perks)
 * becomes a GunPrototypeParam with a range and min/max bounds. The perks entry also supplies the
 * list of perk names. Missing sections fall back to defaults instead of failing: an absent GunInfo
 * acts as an empty object, an absent stat gives range 1 with min and max 0, and an absent list
 * gives an empty array.
 */
using System;
using UnityEngine;
using PlayFab.Json;
using PlayFab.ClientModels;

namespace Shared.Core.PlayerGuns
{
    public struct GunPrototype
    {
        const string CUSTOM_DATA_GUN_INFO = "GunInfo";
        const string CUSTOM_DATA_DAMAGE = "damage";
        const string CUSTOM_DATA_RELOADING = "reload";
        const string CUSTOM_DATA_CLIP_SIZE = "clip";
        const string CUSTOM_DATA_DURABILITY = "durability";
        const string CUSTOM_DATA_PERKS = "perks";
        const string CUSTOM_DATA_PERKS_LIST = "perksList";

        public GunPrototype(CatalogItem item) : this()
        {

            Id = item.ItemId;

            JsonObject gunInfo = PlayFab.Json.JsonWrapper.DeserializeObject<JsonObject>(item.CustomData);
            
            // A GunInfo value that is not a JSON object is treated the same as a missing one.
            JsonObject jsonObject = gunInfo.ContainsKey(CUSTOM_DATA_GUN_INFO) ? (gunInfo[CUSTOM_DATA_GUN_INFO] as JsonObject) : null;
            if(jsonObject == null) {
                jsonObject = new JsonObject();
            }

            Damage = new GunPrototypeParam(jsonObject.ContainsKey(CUSTOM_DATA_DAMAGE) ? (jsonObject[CUSTOM_DATA_DAMAGE] as JsonObject) : null);
            ClipSize = new GunPrototypeParam(jsonObject.ContainsKey(CUSTOM_DATA_CLIP_SIZE) ? (jsonObject[CUSTOM_DATA_CLIP_SIZE] as JsonObject) : null);
            Reloading = new GunPrototypeParam(jsonObject.ContainsKey(CUSTOM_DATA_RELOADING) ? (jsonObject[CUSTOM_DATA_RELOADING] as JsonObject) : null);
            Durability = new GunPrototypeParam(jsonObject.ContainsKey(CUSTOM_DATA_DURABILITY) ? (jsonObject[CUSTOM_DATA_DURABILITY] as JsonObject) : null);
            Perks = new GunPrototypeParam(jsonObject.ContainsKey(CUSTOM_DATA_PERKS) ? (jsonObject[CUSTOM_DATA_PERKS] as JsonObject) : null);
            AvailablePerks = null;
            // The same perks object feeds both the Perks stat bounds and the perksList names
            // array.
            AvailablePerks = ParcePerks(jsonObject.ContainsKey(CUSTOM_DATA_PERKS) ? (jsonObject[CUSTOM_DATA_PERKS] as JsonObject) : null);
        }
        
        public string Id { get; private set; }
        public GunPrototypeParam Damage { get; private set; }

        public GunPrototypeParam ClipSize { get; private set; }
        
        public GunPrototypeParam Reloading { get; private set; }

        public GunPrototypeParam Durability { get; private set; }

        public GunPrototypeParam Perks { get; private set; }
        
        public string[] AvailablePerks { get; private set; }

        private string[] ParcePerks(JsonObject jsonObject)
        {
            if (jsonObject == null || !jsonObject.ContainsKey(CUSTOM_DATA_PERKS_LIST))
                return new string[0];
            var array = jsonObject[CUSTOM_DATA_PERKS_LIST] as JsonArray;
            if (array != null && array.Count > 0)
            {
                var result = new string[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    // Convert.ToString turns each entry into text, so numeric ids come out in
                    // their string form.
                    result[i] = Convert.ToString(array[i]);
                }
                return result;
            }
            return new string[0];
        }

        public struct GunPrototypeParam
        {
            const string CUSTOM_DATA_RANGE = "range";
            const string CUSTOM_DATA_MIN = "min";
            const string CUSTOM_DATA_MAX = "max";

            public GunPrototypeParam(JsonObject jsonObject) : this()
            {
                Range = 1;
                Min = 0f;
                Max = 0f;
                if (jsonObject != null)
                {
                    if (jsonObject.ContainsKey(CUSTOM_DATA_RANGE))
                        Range = Convert.ToInt32(jsonObject[CUSTOM_DATA_RANGE]);
                    if (jsonObject.ContainsKey(CUSTOM_DATA_MIN))
                        Min = Convert.ToSingle(jsonObject[CUSTOM_DATA_MIN]);
                    if (jsonObject.ContainsKey(CUSTOM_DATA_MAX))
                        Max = Convert.ToSingle(jsonObject[CUSTOM_DATA_MAX]);
                }
            }
            
            public int Range { get; private set; }
            
            public float Min { get; private set; }
            
            public float Max { get; private set; }

            /// <summary>
            /// Returns how far the value lies from Min as a share of the span, clamped to 0..1. For
            /// example, with Min 10 and Max 20, a value of 15 gives 5 / 10 = 0.5 and 25 gives 1.
            /// Equal bounds return 0, which avoids dividing by zero. The distance is absolute, so a
            /// value of 5 also gives 0.5.
            /// </summary>
            public float GetRatio(float value)
            {
                var range = Mathf.Abs(Max - Min);
                return range != 0f ? Mathf.Clamp01(Mathf.Abs(value - Min) / range) : 0f;
            }

            /// <summary>
            /// Accepts any value below 125% of the larger bound, with no lower limit. For example,
            /// with Min 10 and Max 20, anything under 25 passes.
            /// </summary>
            public bool IsValid(float value)
            {
                return Max >= Min ? value < Max * 1.25f : value < Min * 1.25f;
            }
        }
    }
}

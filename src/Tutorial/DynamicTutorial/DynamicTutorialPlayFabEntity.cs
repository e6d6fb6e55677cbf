/*
 * JSON container stored in PlayFab user data, mapping each tutorial's prefs key to its state;
 * Deserialize parses it with PlayFabSimpleJson.
 */
using System.Collections.Generic;

using PlayFab.ClientModels;

using Newtonsoft.Json;

namespace Tutorial.DynamicTutorial
{
    public class DynamicTutorialPlayFabEntity
    {
        public Dictionary<string, DynamicTutorialStateInfo> dynamicTutorials = new Dictionary<string, DynamicTutorialStateInfo>();

        public static DynamicTutorialPlayFabEntity Deserialize(string playFabData)
        {
            return PlayFab.Json.PlayFabSimpleJson.DeserializeObject<DynamicTutorialPlayFabEntity>(playFabData);
        }
    }
}

/*
 * Builds PlayFab CurrentGamesRequest objects that share a fixed US East region, the build version
 * from the registered PlayFabSessionController and the game mode All. They differ only in the tag
 * filter. Client.PlayFabSessionController must already be set, which
 * PlayFabSessionController.Awake does.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using PlayFab.ClientModels;

namespace Core.Matchmaking
{
    public static class PlayFabRequestHelper
    {
        /// <summary>
        /// Includes only games carrying this single tag key and value.
        /// </summary>
        public static CurrentGamesRequest GetCurrentGameRequest(string key, string value)
        {
            Container_Dictionary_String_String tags = new Container_Dictionary_String_String
            {
                Data = new Dictionary<string, string> { { key, value } }
            };

            CollectionFilter tagFilters = new CollectionFilter
            {
                Includes = new List<Container_Dictionary_String_String> { tags }
            };

            return new CurrentGamesRequest
            {
                Region = Region.USEast,
                BuildVersion = Client.PlayFabSessionController.PlayFabConnectionData.BuildVersion,
                GameMode = "All",
                TagFilter = tagFilters
            };
        }

        /// <summary>
        /// The caller's dictionary becomes the filter data as the same instance, so changes made to
        /// it later appear in the request.
        /// </summary>
        public static CurrentGamesRequest GetCurrentGameRequest(Dictionary<string, string> includedTags)
        {
            Container_Dictionary_String_String tags = new Container_Dictionary_String_String
            {
                Data = includedTags
            };

            CollectionFilter tagFilters = new CollectionFilter
            {
                Includes = new List<Container_Dictionary_String_String> { tags }
            };

            return new CurrentGamesRequest
            {
                Region = Region.USEast,
                BuildVersion = Client.PlayFabSessionController.PlayFabConnectionData.BuildVersion,
                GameMode = "All",
                TagFilter = tagFilters
            };
        }

        /// <summary>
        /// Uses the caller's filter unchanged.
        /// </summary>
        public static CurrentGamesRequest GetCurrentGameRequest(CollectionFilter collectionFilter)
        {
            return new CurrentGamesRequest
            {
                Region = Region.USEast,
                BuildVersion = Client.PlayFabSessionController.PlayFabConnectionData.BuildVersion,
                GameMode = "All",
                TagFilter = collectionFilter
            };
        }

        /// <summary>
        /// No tag filter, so every game of this build version in the region is listed.
        /// </summary>
        public static CurrentGamesRequest GetCurrentGameRequest()
        {
            return new CurrentGamesRequest
            {
                Region = Region.USEast,
                BuildVersion = Client.PlayFabSessionController.PlayFabConnectionData.BuildVersion,
                GameMode = "All",
            };
        }
    }
}

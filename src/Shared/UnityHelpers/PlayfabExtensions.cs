/*
 * PlayFab helpers that turn item configs into a PlayFab id array, pick the name shown for a
 * friend, and build random codes from uppercase letters and digits.
 */
using System;
using System.Linq;
using Core;
using Core.Shared.GameLogic.Aspects.Configs;
using PlayFab.ClientModels;

namespace Shared.UnityHelpers
{
    public static class PlayfabExtensions
    {
        /// <summary>
        /// A null sequence yields an empty array; null entries are logged as errors and skipped,
        /// and the rest keep their order.
        /// </summary>
        public static string[] GetAsPlayFabIdArray(this System.Collections.Generic.IEnumerable<IPlayfabIdConfig> configs)
        {
            if (configs == null)
            {
                return new string[]{};
            }


            var itemIds = new System.Collections.Generic.List<string>();
            foreach (var config in configs)
            {
                if (config == null)
                {
                    Debug.LogError("Null конфиг при генерации перса. Скорее всего в CharacterGenerationConfig слетел один из конфигов!");
                    continue;
                }
                itemIds.Add(config.PlayFabId);
            }
            return itemIds.ToArray();
        }

        /// <summary>
        /// Falls back to Username when TitleDisplayName is null or empty; Username is returned as
        /// it is, even if empty.
        /// </summary>
        public static string GetFriendName(this FriendInfo friendInfo)
        {
            if (!string.IsNullOrEmpty(friendInfo.TitleDisplayName))
            {
                return friendInfo.TitleDisplayName;
            }

            return friendInfo.Username;
        }

        private static System.Random random = new System.Random();
        
        /// <summary>
        /// Each character is drawn independently from the 36 symbols using one shared Random;
        /// length 0 gives an empty string, and a negative length throws from Enumerable.Repeat.
        /// </summary>
        public static string GenerateRandomAlphanumericString(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

            return new string(Enumerable.Repeat(chars, length)
                .Select(s => s[random.Next(s.Length)]).ToArray());
        }
    }
}

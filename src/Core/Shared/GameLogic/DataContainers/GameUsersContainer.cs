/*
 * Keeps the session's players keyed by their short unique id and tracks which id belongs to the
 * local user. Set replaces the whole roster. Before doing so, it carries each existing user's
 * object over to the incoming model with the same PlayFab id. GetUser and GetCurrent log an error
 * and return null for ids that are not in the dictionary.
 */
using System.Collections.Generic;
using Core.Shared.GameLogic.Data;
using Shared.Models;
using Debug = Core.Debug;

namespace Core.Shared.GameLogic.DataContainers
{
    public class GameUsersContainer
    {
        public Dictionary<short, UserInfo> GameUsersByUniqueIds { get; }
        /// <summary>
        /// Starts at 0 until SetCurrent is called. It is not checked against the dictionary when
        /// set, so HasCurrent can be false for a stored id.
        /// </summary>
        public short currentUserUniqueId;

        public GameUsersContainer()
        {
            GameUsersByUniqueIds = new Dictionary<short, UserInfo>();
        }

        public void ClearInGameUsers()
        {
            GameUsersByUniqueIds.Clear();
        }

        public UserInfo GetUser(short uniqueId)
        {
            if (GameUsersByUniqueIds.ContainsKey(uniqueId) is false)
            {
                Debug.LogError($"Can't get user by unique id!!! id: {uniqueId}");
                return null;
            }

            return GameUsersByUniqueIds[uniqueId];
        }

        /// <summary>
        /// The carry-over has to run before Clear, because the old models can only be reached
        /// through the dictionary. Example: an old entry with PlayFabId A holds an object and users
        /// contains a new model for A, so the new model receives that object and then replaces the
        /// entry.
        /// </summary>
        public void Set(List<InGameUserModel> users)
        {
            foreach (UserInfo userInfo in GameUsersByUniqueIds.Values)
            {
                foreach (InGameUserModel inGameUserModel in users)
                {
                    if (userInfo.InGameUserModel.PlayFabId.Equals(inGameUserModel.PlayFabId) is false)
                    {
                        continue;
                    }

                    // Only non-null objects are passed on, so an incoming model keeps its own
                    // object when the old one had none.
                    if (userInfo.InGameUserModel.GetUserObject() != null)
                    {
                        inGameUserModel.UpdateUserObject(userInfo.InGameUserModel.GetUserObject());
                    }

                    // Stops at the first PlayFab id match, so a later duplicate in users does not
                    // receive the object.
                    break;
                }
            }

            GameUsersByUniqueIds.Clear();
            foreach (InGameUserModel inGameUserModel in users)
            {
                // Dictionary.Add throws if two incoming models share a UniqueId.
                GameUsersByUniqueIds.Add(inGameUserModel.UniqueId, new UserInfo
                {
                    InGameUserModel = inGameUserModel
                });
            }
        }

        public bool HasCurrent => GameUsersByUniqueIds.ContainsKey(currentUserUniqueId);

        public void SetCurrent(short value)
        {
            currentUserUniqueId = value;
        }

        public UserInfo GetCurrent()
        {
            if (GameUsersByUniqueIds.ContainsKey(currentUserUniqueId) is false)
            {
                Debug.LogError("Can't Find current user! Ошибка страшная! Расхерачьте яйца всем программерам проекта!");
                return null;
            }

            return GameUsersByUniqueIds[currentUserUniqueId];
        }
    }
}

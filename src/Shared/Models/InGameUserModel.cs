/*
 * Describes one match participant as read from the network: id, rank, name, selected character,
 * PlayFab id, bot flag, team, and a map from character name to in-game character model. After
 * creation the model can be linked to its live game object through UpdateUserObject. Team falls
 * back to that object's team aspect when no team was received. GetCurrentEquipment uses the
 * selected character name to pick the matching entry from the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.GameLogic.Aspects;

namespace Shared.Models
{
    public class InGameUserModel
    {
        public const string PLAYER_MODEL_UNIQUE_ID = "UniqueId";

        private const string PLAYER_RANK = "PlayerRank";
        private const string USER_NAME = "UserName";
        private const string SELECTED_CHARACTER = "SelectedCharacter";
        private const string PLAYER_EQUIPMENT = "PlayerEquipment";
        private const string PLAYER_UPGRADES = "PlayerUpgrades";
        private const string TEAM = "Team";
        private const string PLAYFAB_ID = "PlayFabId";
        private const string IS_BOT_BY_DEFAULT = "IsBotByDefault";
        private const string CHARACTER_NAME = "CharacterName";
        private const string IN_GAME_CHARACTERS = "InGameCharacters";

        private global::Core.Team userTeam;
        private short uniqueId;

        /// <summary>
        /// This field is not part of the data read from the network. It is set only through
        /// UpdateUserObject after creation.
        /// </summary>
        [NonSerialized] private IGameObject UserObject;

        public Dictionary<string, InGameCharacterModel> InGameCharacters { get; private set; } = new Dictionary<string, InGameCharacterModel>();

        public InGameUserModel(ref NetworkReader reader)
        {
            Deserialize(ref reader);
        }

        public short UniqueId
        {
            get { return uniqueId; }
            private set { uniqueId = value; }
        }

        public int PlayerRank { get; private set; }

        public string UserName { get; private set; }

        public string SelectedCharacter { get; private set; }

        public string PlayFabId { get; private set; }

        public bool IsBotByDefault { get; private set; }

        public global::Core.Team Team
        {
            // The received team is used unless it is NotSetted. In that case the linked object's
            // active team aspect is used. With no object or no aspect, NotSetted is returned.
            get => userTeam != global::Core.Team.NotSetted ? userTeam : UserObject?.GetActiveAspect<ITeamAspect>()?.Team ?? userTeam;
            private set { userTeam = value; }
        }

        public InGameUserEquipmentModel GetCurrentEquipment()
        {
            if (!InGameCharacters.ContainsKey(SelectedCharacter))
            {
                global::Core.Debug.LogError($"Can't find equipment for character = {SelectedCharacter}, userId = {UniqueId}");
                // Logs the missing name, then falls back to whichever character the dictionary
                // lists first.
                return InGameCharacters.FirstOrDefault().Value.PlayerEquipment;
            }
            return InGameCharacters[SelectedCharacter].PlayerEquipment;
        }

        /// <summary>
        /// Reads, in order: an Int16 id, an Int32 rank, the user name, the selected character, the
        /// PlayFab id, a bool, a one-byte team, and an Int32 count of name-plus-character entries.
        /// </summary>
        public void Deserialize(ref NetworkReader reader)
        {
            UniqueId = reader.ReadInt16();
            PlayerRank = reader.ReadInt32();
            UserName = reader.ReadString();
            SelectedCharacter = reader.ReadString();

            PlayFabId = reader.ReadString();
            IsBotByDefault = reader.ReadBoolean();
            // The team is sent as one byte and cast directly to the enum.
            Team = (global::Core.Team)reader.ReadByte();

            int inGameCharacterCount = reader.ReadInt32();
            for (int i = 0; i < inGameCharacterCount; i++)
            {
                var characterName = reader.ReadString();
                InGameCharacterModel inGameCharacter = new InGameCharacterModel();
                inGameCharacter.Deserialize(ref reader);

                // A repeated character name keeps the last entry read. Entries from an earlier
                // Deserialize call stay in the map unless they are overwritten.
                if (!InGameCharacters.ContainsKey(characterName))
                {
                    InGameCharacters.Add(characterName, inGameCharacter);
                }
                else
                {
                    InGameCharacters[characterName] = inGameCharacter;
                }
            }
        }

        public IGameObject GetUserObject()
        {
            return UserObject;
        }

        public void UpdateUserObject(IGameObject userObject)
        {
            global::Core.Debug.Log($"Устанавливаем userObject. для: UserId: {userObject.UserId}");
            UserObject = userObject;
        }

        public void UpdateSelectedCharacter(string newCharacterName)
        {
            SelectedCharacter = newCharacterName;
        }
    }
}

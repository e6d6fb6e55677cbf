/*
 * Adds per-character unique abilities to the grid selector. The common ability buttons are built
 * once by the base Init, while each character's unique buttons are created the first time that
 * character is used. They are kept in a dictionary and shown or hidden as the selected character
 * changes. Enabling and character changes rerun Init, and logout destroys all buttons so the next
 * Init can rebuild everything.
 */
using System.Collections.Generic;
using Core.Shared;
using JetBrains.Annotations;
using Newtonsoft.Json;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;

namespace UI.UGUI
{
    public class EquipmentSelectorAbilitiesSelection : EquipmentSelectorGrid
    {
        public GameObject uniqueAbilitiesContainer;

        /// <summary>
        /// Guards base.Init so the common buttons are built only once, until logout resets this
        /// flag.
        /// </summary>
        private bool isInitialized;
        /// <summary>
        /// Read from EquipmentManager.SelectedCharacterId, not from the argument passed with the
        /// character change.
        /// </summary>
        private string currentCharacter;
        /// <summary>
        /// Unique ability buttons for each character id; an empty list marks a character that has
        /// already been processed.
        /// </summary>
        private Dictionary<string, List<GameObject>> uniqueCharactersAbilities = new Dictionary<string,List<GameObject>>();
        

        public override void Init(IEnumerable<GameObject> buttonsArray)
        {
            // Later calls only switch the current character and its unique buttons.
            if (isInitialized)
            {
                currentCharacter = EquipmentManager.SelectedCharacterId;
                GenerateUniqueAbilities();
                return;
            }

            isInitialized = true;
            base.Init(buttonsArray);
            currentCharacter = EquipmentManager.SelectedCharacterId;
            GenerateUniqueAbilities();
        }

        [UsedImplicitly]
        private void Awake()
        {
            CharactersPanel.OnCharacterChanged += OnCharacterChanged;
            PlayFabLoginCtrl.onLogOut += OnLogOut;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Init(GameButtonPrefabs.CommonAbilities);
        }

        private void OnLogOut()
        {
            // base.Clear runs the grid's own clearing and skips the empty override below; the
            // unique buttons are then destroyed and the cache emptied, so the next Init starts
            // over.
            base.Clear();
            foreach (var characterAbilities in uniqueCharactersAbilities)
            {
                foreach (var ability in characterAbilities.Value)
                {
                    Destroy(ability);
                }
            }
            
            uniqueCharactersAbilities.Clear();
            isInitialized = false;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            CharactersPanel.OnCharacterChanged -= OnCharacterChanged;
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
        }

        private void OnCharacterChanged(string character, CharacterState state)
        {
            Init(GameButtonPrefabs.CommonAbilities);
            // After the switch, the first unique ability of the new character, if there is one, is
            // clicked.
            if (uniqueCharactersAbilities.ContainsKey(currentCharacter) && uniqueCharactersAbilities[currentCharacter].Count > 0)
            {
                OnClick(uniqueCharactersAbilities[currentCharacter][0]);
            }
        }

        /// <summary>
        /// Left empty, so calls that reach Clear through this type leave the cached unique buttons
        /// in place.
        /// </summary>
        protected override void Clear()
        {
            //don't destroy units on clear
        }

        private void SetUniqueContainerAsParent(GameObject child)
        {
            child.transform.SetParent(uniqueAbilitiesContainer.transform);
        }

        /// <summary>
        /// For example, with lists for characters A and B and A as current, A's buttons are moved
        /// back under the unique container and shown, B's are hidden, and nothing new is created.
        /// </summary>
        private void GenerateUniqueAbilities()
        {
            bool created = false;
            foreach (var character in uniqueCharactersAbilities)
            {
                foreach (var ability in character.Value)
                {
                    if (character.Key == currentCharacter)
                    {
                        created = true;
                        SetUniqueContainerAsParent(ability);
                        ability.SetActive(true);
                    }
                    else
                    {
                        ability.SetActive(false);
                    }
                }
            }

            // A character with no unique abilities has no buttons to show, but its empty list is
            // kept, so it is not added twice.
            if (created || uniqueCharactersAbilities.ContainsKey(currentCharacter))
            {
                return;
            }

            // Runs only for a character seen for the first time; InitIcon and ProcessNew turn each
            // of its prefabs into an icon.
            var uniqueAbilities = GameButtonPrefabs.UniqueAbilitiesForCharacter(currentCharacter);
            var uniqueAbilitiesInstances = new List<GameObject>();
            foreach (var ability in uniqueAbilities)
            {
                var icon = InitIcon(ability, true);
                ProcessNew(icon);
                uniqueAbilitiesInstances.Add(icon);
            }
            
            uniqueCharactersAbilities.Add(currentCharacter, uniqueAbilitiesInstances);
        }
    }
}

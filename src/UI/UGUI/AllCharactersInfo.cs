/*
 * Holds a serialized list of per-character entries and turns a character id into its localized
 * display name. Each entry pairs an id with an ultimate icon prefab, two offsets and three
 * localization keys. CharacterInfoPanel reads the same entries by scanning this list.
 */
using System.Collections.Generic;
using Core.Upgrades;
using SolleTia.BackEnd;
using UnityEngine;

namespace UI.UGUI
{
    public class AllCharactersInfo : MonoBehaviour
    {
        [SerializeField]
        public List<CharacterInfo> СharactersInfo;

        /// <summary>
        /// Scans the list in order and returns the localized name of the first entry whose id is an
        /// exact, case-sensitive match, so later duplicates are ignored. An id with no entry gives
        /// an empty string.
        /// </summary>
        public string GetCharacterName(string characterId)
        {
            foreach (var info in СharactersInfo)
            {
                if (info.CharacterId == characterId)
                {
                    return info.CharacterName;
                }
            }
            return string.Empty;
        }

        [System.Serializable]
        public class CharacterInfo
        {
            [SerializeField]
            protected string characterId;

            [SerializeField]
            protected GameObject ultimatePrefab;

            [SerializeField, Header("Offcets")]
            protected Vector2 ultimateOffcet = Vector2.zero;

            /// <summary>
            /// A public field with no property, defaulting to (1, 1).
            /// </summary>
            [SerializeField]
            public Vector2 renderTextureOffcet = Vector2.one;

            [SerializeField, Header("Localization keys")]
            protected string nameKey;

            [SerializeField]
            protected string ultimateDescriptionKey;

            [SerializeField]
            protected string passiveDescriptionKey;

            public string CharacterId
            {
                get
                {
                    return this.characterId;
                }
            }

            public GameObject UltimatePrefab
            {
                get
                {
                    return this.ultimatePrefab;
                }
            }

            public Vector2 UltimateOffcet
            {
                get
                {
                    return this.ultimateOffcet;
                }
            }

            /// <summary>
            /// Looked up through Localization on every read, so it follows the current language;
            /// UltimateDescription and PassiveDescription return their keys unchanged.
            /// </summary>
            public string CharacterName
            {
                get
                {
                    return Localization.Get(this.nameKey);
                }
            }

            public string UltimateDescription
            {
                get
                {
                    return this.ultimateDescriptionKey;
                }
            }

            public string PassiveDescription
            {
                get
                {
                    return this.passiveDescriptionKey;
                }
            }
        }
    }
}

/*
 * Serializable pairing of a character id with the sprite shown for it.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.UGUI.HUD
{
    [Serializable]
    internal struct SelectedCharacterInfo
    {
        [SerializeField]
        public string CharacterId;

        [SerializeField]
        public Sprite CharacterSprite;
    }
}

/*
 * A serializable pairing of a character id string with a 2D offset.
 */
using System;
using UnityEngine;

namespace UI.UGUI
{
    [Serializable]
    public struct CharacterOffset
    {
        [SerializeField]
        public string CharacterId;

        [SerializeField]
        public Vector2 Offset;
    }
}

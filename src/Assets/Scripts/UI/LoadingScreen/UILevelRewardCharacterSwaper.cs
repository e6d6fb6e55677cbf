/*
 * Holds an inspector-set array that pairs each character id string with a GameObject image.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Scripts.UI.LoadingScreen
{
    public class UILevelRewardCharacterSwaper : MonoBehaviour
    {
        [SerializeField] private CharacterSprite[] characters;
        
        private void Awake()
        {
        }

        [Serializable]
        private struct CharacterSprite
        {
            public string characterId;
            public GameObject image;
        }
    }
}

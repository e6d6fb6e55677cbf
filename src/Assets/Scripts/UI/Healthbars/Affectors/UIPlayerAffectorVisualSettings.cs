/*
 * Serializable Inspector entry that pairs an affector id with its sprite and exposes both through
 * read-only properties.
 */
namespace Assets.Scripts.UI.Healthbars.Affectors
{
    using Core.Shared.GameLogic.GameObjects;
    using JetBrains.Annotations;
    using System;
    using UnityEngine;

    [Serializable]
    public class UIPlayerAffectorVisualSettings
    {
        /// <summary>
        /// UIPlayerAffectors uses this as a dictionary key, so ids match only when they are exactly
        /// equal.
        /// </summary>
        [SerializeField] private string id;

        [SerializeField] private Sprite sprite;

        public string Id
        {
            get
            {
                return this.id;
            }
        }

        public Sprite Sprite
        {
            get
            {
                return this.sprite;
            }
        }
    }
}

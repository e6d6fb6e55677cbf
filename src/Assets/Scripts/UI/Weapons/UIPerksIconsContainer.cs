/*
 * Maps perk ids to icon sprites through an inspector-configured list in which each entry shares
 * one sprite among several ids.
 */
using System;
using Assets.Scripts.UI.Patterns;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Weapons
{
    [Serializable]
    public class UIPerkSettings
    {
        [SerializeField]
        private Sprite perkIcon;

        [SerializeField]
        private string[] perkIds;

        public string[] PerkIds
        {
            get { return perkIds; }
        }

        public Sprite PerkIcon
        {
            get { return perkIcon; }
        }
    }

    public class UIPerksIconsContainer : MonoBehaviour
    {
        [SerializeField]
        private UIPerkSettings[] allPerks;

        /// <summary>
        /// Scans the entries in order, so an id listed under two entries gets the first entry's
        /// sprite. An unknown id logs an error and yields null.
        /// </summary>
        public Sprite GetPerkSprite(string perkId)
        {
            for (int i = 0; i < allPerks.Length; i++)
            {
                var currentPerk = allPerks[i];
                if (Array.Exists(currentPerk.PerkIds, x => x == perkId))
                {
                    return currentPerk.PerkIcon;
                }
            }

            Debug.LogError("Cant find perk icon for id = " + perkId);

            return null;
        }
    }
}

/*
 * Scene-wide access point to challenge sprites and upgrade info through a static instance. Only
 * the first instance to wake is kept, and the static members need one to have woken.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.ClientMigration.Core.GameLogic.Upgrades;
using UnityEngine;

namespace UI.UGUI
{
    public class UIInfoContainer : MonoBehaviour
    {
        [SerializeField] protected List<Sprite> challengeSprites;

        [SerializeField] protected UpgradesHandlerInfoContainer upgradesHandlerInfo;

        private static UIInfoContainer instance;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        public static UpgradesHandlerInfoContainer UpgradesHandlerInfo
        {
            get
            {
                return instance.upgradesHandlerInfo;
            }
        }

        public static Sprite GetSpriteByName(string name)
        {
            // Matches sprite names exactly and returns null when none match.
            return instance.challengeSprites.FirstOrDefault(sprite => sprite.name == name);
        }
    }
}

/*
 * A weapon slot button that shows a gun's icon, a rank background chosen from its star count, perk
 * images and a disarm marker. The gun overload of Initialize runs the id-based initialization
 * first and then fills these visuals. WeaponController calls it again on existing buttons whenever
 * the gun order changes.
 */
using System;
using Assets.Scripts.UI.Abilities;
using Assets.Scripts.UI.Common;
using Core;
using Core.GameLogic.Guns;
using Shared.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Weapons
{
    public class UIWeaponButton : UIUnlockableButton
    {
        [SerializeField]
        private Button button;

        [SerializeField]
        private GameObject[] ranksBackground;

        [SerializeField]
        private Image[] perks;

        [SerializeField]
        private Image disarmIcon;

        private InGameGunModel gunSpecification;

        public string WeaponId
        {
            get; private set;
        }

        public event Action OnGunEquiped;

        public override void Initialize(string id)
        {
            base.Initialize(id);
            EnableRankBackground(0);
        }

        public void Initialize(InGameGunModel gun, bool showPerks, bool isInteractable = true)
        {
            // Dispatches to the string overload, which also resets the rank background to 0 before
            // the star-based rank is applied below.
            Initialize(gun.Prototype);
            gunSpecification = gun;
	        disarmIcon.enabled = false;
            WeaponId = gun.GunId;
            EnableRankBackground(GunVisualCtrl.CalculateStars(gun));
            button.image = CurrentIcon;
            ShowPerks(showPerks, gunSpecification.Perks, gun.Prototype);
            IsInteractable = isInteractable;
        }

        /// <summary>
        /// Slots past the end of perkIds are hidden. A slot holding a default perk is hidden and
        /// the loop moves on to the next slot.
        /// </summary>
        public void ShowPerks(bool needShow, string[] perkIds, string prototype)
        {
            for (int i = 0; i < perks.Length; i++)
            {
                bool canShowPerkById = perkIds != null && i < perkIds.Length;

                if (canShowPerkById && IsDefaultPerk(prototype, perkIds[i]))
                {
                    perks[i].gameObject.SetActive(false);
                    continue;
                }

                // When needShow is false, every non-default slot is hidden but keeps its previous
                // sprite.
                perks[i].gameObject.SetActive(needShow && canShowPerkById);
                if (needShow && canShowPerkById)
                    perks[i].sprite = UIResourceLoader.LoadWeaponPerkIcon(perkIds[i]);
            }
        }

        /// <summary>
        /// Looks up the GunConfig for the prototype and checks whether perkId appears in its
        /// DefaultPerks. A missing config logs an error, and any exception is swallowed; both cases
        /// yield false, so the perk is treated as non-default.
        /// </summary>
        private bool IsDefaultPerk(string prototype, string perkId)
        {
            try
            {
                var config = SharedSingletons.ConfigsContainer.GetConfig<GunConfig>(prototype);

                if (config == null)
                {
                    UnityEngine.Debug.LogError("Gun config are null!!!");
                    return false;
                }

                foreach (var defaultPerk in config.DefaultPerks)
                {
                    if (defaultPerk.Equals(perkId))
                        return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Hides every rank background and then shows only the one at index stars. For example,
        /// with three backgrounds, stars = 2 shows the third, while stars = 3 or -1 shows none.
        /// </summary>
        public void EnableRankBackground(int stars)
        {
            for (int i = 0; i < ranksBackground.Length; i++)
            {
                ranksBackground[i].SetActive(false);
            }

            if (stars < 0 || stars >= ranksBackground.Length)
                return;

            ranksBackground[stars].SetActive(true);
        }

	    public void SetDisarmState(bool isDisarmed)
	    {
		    disarmIcon.enabled = isDisarmed;
	    }
    }
}

/*
 * Shows one unlockable reward icon on the road map. Initialize chooses an icon prefab by name from
 * the item's type and id, adds it under iconHolder, gives the icon and both backgrounds their own
 * material copies, and then applies the locked or unlocked look. SetUnlockedStatus switches a
 * grayscale shader value and can start the unlock animation, while taps are passed on through
 * onTapDelegate.
 */
using UnityEngine;
using System.Linq;
using Assets.Scripts.UI.Common;
using UI.UGUI;

namespace Assets.Scripts.UI.ResultScreen
{
	[System.Serializable]
	public class RoadMapUnlockableItemInfo
	{
		public string itemId;
		public string infoId;
		public GameplayItemBackgroundType backgroundType;
		public LevelItemPosition itemPosition;
	}

	public class RoadMapUnlockableItem: MonoBehaviour
	{
		protected static string GUN_ID_PREFIX = "Gun-";
		protected static string CHARACTER_SPRITE_ID = "UnlockableCharacter";

		[SerializeField]
		protected GameObject iconHolder;
		[SerializeField]
		protected GameObject[] iconPrefabs;
		[SerializeField]
		protected UnityEngine.UI.Image smallIconBackground;
		[SerializeField]
		protected UnityEngine.UI.Image bigIconBackground;

		protected GameObject unlockedItemImage;
		protected GameplayItemInfo itemInfo;
		protected bool unlocked;

		protected Animator animator;

		public OnTapUnlockableItem onTapDelegate;

		protected static int UNLOCK_ANIMATION_VARIABLE = Animator.StringToHash("unlock");

		#region INITIALIZATION AND STATUS UPDATE

		public void OnTapUnlockableItem()
		{
			if (onTapDelegate != null)
			{
				onTapDelegate(this);
			}
		}

		public void Initialize(GameplayItemInfo itemInfo, bool unlocked)
		{
			this.animator = this.GetComponent<Animator>();
			this.animator.SetBool(UNLOCK_ANIMATION_VARIABLE, false);
			this.itemInfo = itemInfo;
			this.ConfigureBackgroundWithType(itemInfo.backType);

            // A gun id gets the prefix unless it already contains it, e.g. "Rifle" becomes
            // "Gun-Rifle". Every character item uses the same prefab name, and other items use
            // their id as is.
            var buttonId = this.itemInfo.itemId;
            if (this.itemInfo.itemType == GameplayItemType.GunType)
            {
                if (buttonId.Contains(GUN_ID_PREFIX) == false)
                {
                    buttonId = GUN_ID_PREFIX + buttonId;
                }
            }
            else if (this.itemInfo.itemType == GameplayItemType.CharacterType)
            {
                buttonId = CHARACTER_SPRITE_ID;
            }

			GameObject iconPrefab = this.iconPrefabs.FirstOrDefault(icon => icon.name == buttonId);

			// Without a matching prefab, no icon is created and no lock state is applied.
			if (iconPrefab == null)
			{
				Core.Debug.LogErrorUI("Null roadmap item. Id = "+buttonId);
				return;
			}

			this.unlockedItemImage = this.iconHolder.AddChild(iconPrefab);
			// The materials are copied before the status is set, so the grayscale change affects
			// only this item's images.
			this.PrepareGrayScaleMaterials();
			
            this.SetUnlockedStatus(unlocked, false);
		}

		/// <summary>
		/// A value of 0 gives full color and 1 gives grayscale. Only the first image's material is
		/// written, and every child image shares that copy since PrepareGrayScaleMaterials.
		/// Initialize must have created the icon first.
		/// </summary>
		public void SetUnlockedStatus(bool unlocked, bool animated)
		{
			this.unlocked = unlocked;

			float grayscaleFactor = unlocked == true ? 0.0f : 1.0f;

			var images = this.unlockedItemImage.GetComponentsInChildren<UnityEngine.UI.Image>();
			images[0].material.SetFloat("_IsGrayscale", grayscaleFactor);

			this.smallIconBackground.material.SetFloat("_IsGrayscale", grayscaleFactor);
			this.bigIconBackground.material.SetFloat("_IsGrayscale", grayscaleFactor);

			// Locking, or unlocking without animation, does not touch the animator flag.
			if (unlocked && animated)
			{
				this.animator.SetBool(UNLOCK_ANIMATION_VARIABLE, true);
			}
		}

		public GameplayItemInfo GetUnlockableItemInfo()
		{
			return this.itemInfo;
		}
		#endregion

		#region INTERNAL METHODS

		/// <summary>
		/// Other background types leave both backgrounds as they are.
		/// </summary>
		private void ConfigureBackgroundWithType(GameplayItemBackgroundType backType)
		{
			switch(backType)
			{
			case GameplayItemBackgroundType.BigSizeBackground:
				this.smallIconBackground.gameObject.SetActive(false);
				this.bigIconBackground.gameObject.SetActive(true);
				break;
			case GameplayItemBackgroundType.SmallSizeBackground:
				this.smallIconBackground.gameObject.SetActive(true);
				this.bigIconBackground.gameObject.SetActive(false);
				break;
			}
		}

		private void PrepareGrayScaleMaterials()
		{
			var images = this.unlockedItemImage.GetComponentsInChildren<UnityEngine.UI.Image>();

			// All child images share one copy, made from the first image's material.
			Material baseMaterial = Instantiate<Material>(images[0].material);

			foreach (var image in images)
			{
				image.material = baseMaterial;
			}

			Material smallIconMaterial = Instantiate<Material>(this.smallIconBackground.material);
			this.smallIconBackground.material = smallIconMaterial;

			Material bigIconMaterial = Instantiate<Material>(this.bigIconBackground.material);
			this.bigIconBackground.material = bigIconMaterial;
		}

		#endregion
	}
}

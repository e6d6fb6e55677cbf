/*
 * Builds a character model for menu screens from a character config id and a list of equipped
 * clothes. CreateModelForMenu instantiates the base visual prefab and the skinned mesh set under
 * the given root. It then adds the first usable hat among the clothes and creates the character's
 * first unique gun with its skin and star quality. Next it picks move animations matching that
 * gun's snatch type and tints the model with Team0's colour shift. A missing visual aspect config
 * returns null, while a missing gun or gun config logs an error and continues with snatch type
 * NaN.
 */
using System.Collections.Generic;
using Core.Visual.Guns;
using Core.GameLogic.Aspects.Configs.Visual;
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Core.Visual;
using Core.Visual.Animations;
using Shared.Core.PlayerGuns;
using Shared.Models;
using UI.UGUI;
using UnityEngine;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;

namespace Core.Visuals
{
	public static class UnitVisualExtensions
	{
		public static Transform CreateModelForMenu(this string characterId, Transform rootTransform, string[] clothes)
		{
			var characterConfig = SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(characterId);
			
			var visualAspectConfig = characterConfig.GetAspectConfig<UnitVisualAspectConfig>();
			if (visualAspectConfig == null)
			{
				Debug.LogError("can't get visual aspect for: " + characterId);
				return null;
			}
			
			// The skinned meshes go under the instantiated base prefab, and the gun bone and the
			// animator are looked up inside it.
			Transform root = GameObject.Instantiate(visualAspectConfig.BaseVisualPrefab, rootTransform.transform).transform;
			
			var skinnedRootTransform = visualAspectConfig.PlayerMeshesSetPrefab.InstantiateTo(root);
			
			skinnedRootTransform.AddHat(characterConfig, clothes);
			
			GunAnimationSnatchType snatchType = CreateGunForMenu(root, characterId, clothes);
			
			SetAnimations(root, characterConfig, snatchType);
			// Menu models always use Team0's colour shift.
			UpdateColor(root, Team.Team0);

			return root;
		}

		/// <summary>
		/// Applies the team's hue shift through a new fog-of-war fader initialized on the
		/// transform; the fader is not kept after the call.
		/// </summary>
		public static void UpdateColor(this Transform transform, Team team)
		{
			var fader = new FogOfWar.Faders.FogOfWarFader();
			fader.Initialize(transform);
			fader.HueShift = FogOfWar.Faders.ColorShift.GetColorShift(team, true);
        }

		private static GunAnimationSnatchType CreateGunForMenu(Transform transform, string characterId, string[] clothes)
		{
			// Only the first id among the character's unique guns is used; a null or empty result
			// gives NaN.
			var gunId = UniqueItemsManager.UniqueGuns(characterId);
			if (gunId == null || gunId.Length <= 0)
			{
				Debug.LogError("cant find guns config for character: " + characterId);
				return GunAnimationSnatchType.NaN;
			}

			var gunConfig = SharedSingletons.ConfigsContainer.GetConfig<GunConfig>(gunId[0]);
			if (gunConfig == null)
			{
				Debug.LogError("cant find gun config for char. " + gunId[0]);
				return GunAnimationSnatchType.NaN;
			}
			
			// The skin is chosen from the clothes; without a skin the gun visual is an empty
			// placeholder and the snatch type is NaN.
			var skinConfig = gunConfig.GetSkin(clothes);
			CreateMenuGunVisual(transform, skinConfig, gunId[0]);
			return skinConfig != null ? skinConfig.SnatchType : GunAnimationSnatchType.NaN;
		}

		private static void CreateMenuGunVisual(Transform root, GunSkinConfig config, string weaponId)
		{
			GameObject gunVisual;
            // Falls back to the root itself when no descendant named GUN exists.
            Transform gunTransform = SkinnedMeshBuildHelper.FindDescendentTransform(root, "GUN") ?? root;

            if (config == null)
            {
	            Debug.Log("Эй паря, ты создаёшь визуал оружия, без префаба. Возможно ты этого не хочешь?");
	            gunVisual = new GameObject("EmptyGun");
	            gunVisual.transform.parent = gunTransform;
            }
            else
            {
	            // Stars stay 0 when no weapon id is given; otherwise they are computed from the
	            // gun model found for that prototype id.
	            int stars = 0;
	            if(!string.IsNullOrEmpty(weaponId))
	            {
		            InGameGunModel gunModel = PlayFabInventoryGuns.GetGunModelByPrototype(weaponId);
		            stars = GunVisualCtrl.CalculateStars(gunModel);
	            }

				gunVisual = GameObject.Instantiate(config.MeshPrefab, gunTransform);
				// Only GunMeshPartConfig entries add meshes. Each mesh is placed on its named
				// bone, or on the root, with zeroed local position and rotation, and gets the same
				// star quality as the gun.
				foreach (GunVisualPartBaseConfig gunVisualPartBaseConfig in config.GunVisualParts)
				{
					var gunMeshPartConfig = gunVisualPartBaseConfig as GunMeshPartConfig;
					if (gunMeshPartConfig == null)
						continue;
					foreach (GunMeshPartConfig.MeshOptions options in gunMeshPartConfig.PartsForCreate)
					{
						Transform bone = SkinnedMeshBuildHelper.FindDescendentTransform(root, options.RootName) ?? root;
						GameObject visualObject = GameObject.Instantiate(options.MeshPrefab, bone);


						var gunPartVisual = visualObject.GetComponent<GunVisualObject>();
						if (gunPartVisual != null)
						{
							gunPartVisual.SetGunQualitie(stars);
						}

						visualObject.transform.localPosition = Vector3.zero;
						visualObject.transform.localRotation = Quaternion.identity;
					}
				}

				var visualobject = gunVisual.GetComponent<GunVisualObject>();
				if (visualobject != null)
				{
					visualobject.SetGunQualitie(stars);
				}
			}
			// The placeholder and the prefab instance both get zero local position and rotation on
			// the gun node.
			gunVisual.transform.localPosition = Vector3.zero;
			gunVisual.transform.localRotation = Quaternion.identity;
		}

		/// <summary>
		/// Only the first cloth that is a hat with a usable config is applied. Hats whose config,
		/// default hat or override is missing are skipped and the search continues with the next
		/// cloth.
		/// </summary>
		private static void AddHat(this SkinnedMeshesSet set, GameObjectConfig objectConfog, string[] clothes)
		{
			if (set == null || clothes == null || clothes.Length <= 0)
				return;

			foreach (var cloth in clothes)
			{
				if (PlayFabClothesCtrl.IsHat(cloth))
				{
					var hatConfig = SharedSingletons.ConfigsContainer.GetConfig<HatConfig>(cloth);
					if (hatConfig == null || hatConfig.DefaultHat == null)
						continue;

					var hat = hatConfig.DefaultHat;
					// The hat skin and each of its parts are passed through overrides gathered
					// from the character config; a null result skips that hat or that part.
					var overrideObjects = new Dictionary<UnityEngine.Object, UnityEngine.Object>();
					ObjectOverrideExtensions.AddOverides(overrideObjects, objectConfog);
					hat = ObjectOverrideExtensions.GetOverrideForObject<HatSkinConfig>(overrideObjects, hat);
					
					if(hat == null)
						continue;

					foreach (var hatPart in hat.HatParts)
					{
						var hatPartCfg = ObjectOverrideExtensions.GetOverrideForObject<VisualPartBaseConfig>(overrideObjects, hatPart);
						if(hatPartCfg == null)
							continue;
						set.AddVisualPart(hatPartCfg);
					}	
					break;
				}
			}
		}

		private static void SetAnimations(Transform charTransform, Shared.GameLogic.Aspects.Configs.GameObjectConfig config,
			GunAnimationSnatchType snatchType)
		{
			var animationMove2DAspectConfig = config.GetAspectConfig<AnimationMove2DAspectConfig>();

			// The move set is chosen by the gun's snatch type, which is NaN when no gun skin was
			// found.
			var move2dSet = animationMove2DAspectConfig.GetMove2DAnimationsSet(snatchType);

			var characterAnimator = charTransform.GetComponentInChildren<UnitBasicAnimator>(true);
			if (characterAnimator == null)
			{
				return;
			}
			characterAnimator.ReplaceMove2D(move2dSet, false, true);
		}

		/// <summary>
		/// Returns the first client aspect config that is a TAspect, including a subclass, or null
		/// for a null config or no match.
		/// </summary>
		private static TAspect GetAspectConfig<TAspect>(this GameObjectConfig config) where TAspect : AspectConfig
		{
			if (config == null)
				return null;

			var aspectsList = config.GetClientAspects();

			foreach (var aspectContainer in aspectsList)
			{
				if (aspectContainer.AspectConfig is TAspect)
				{
					return aspectContainer.AspectConfig as TAspect;
				}
			}

			return null;
		}
	}
}

/*
 * Shows ammo or energy and reload progress for the active gun of the local player's object.
 * Initialize caches the owner's fire control aspect and hides both units; Update then picks the
 * energy unit when the gun's ammo module config is an energy one and the ammo unit otherwise, and
 * feeds it ammo and reload percentages each frame. Tracked state lets SetState skip repeated
 * toggles.
 */
using System;
using Core;
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Healthbars {
	public class UIReloadingBar : MonoBehaviour {
		protected enum State {
			Disabled = 0,
			Ammo = 1,
			Energy = 2
		}

		[Serializable]
		public class ReloadingUnit {
			[UsedImplicitly, SerializeField] public GameObject Root; // Root object
			[UsedImplicitly, SerializeField] public Image CountSprite;
			[UsedImplicitly, SerializeField] public Image ReloadingSprites;

			/// <summary>
			/// Starts true so the first SetActive(false) really hides Root; later calls with an
			/// unchanged value are skipped.
			/// </summary>
			private bool isActive = true;

			public void SetActive(bool value) {
				if (isActive == value) {
					return;
				}
				
				Root.SetActive(value);
				isActive = value;
			}

			public void SetPercent(float value) {
				// A full magazine, percent 1 or more, hides the unit.
				if (value >= 1f) {
					SetActive(false);
					return;
				}
				
				SetActive(true);
				
				if (CountSprite != null) {
					CountSprite.fillAmount = value;
				}
			}

			public void SetReloading(bool value, float reloadingPercent) {
				if (ReloadingSprites == null) {
					return;
				}
				
				ReloadingSprites.enabled = value;
				// Fill runs opposite to progress: 0.25 reloaded gives 0.75 fill.
				ReloadingSprites.fillAmount = 1f - reloadingPercent;
			}
		}

		[UsedImplicitly, SerializeField]
		private ReloadingUnit energy;
		
		[UsedImplicitly, SerializeField]
		private ReloadingUnit ammo;

		private State currentState;
		private IFireControlAspect fireControlAspect;
		
		public void Initialize(IGameObject owner) {
			fireControlAspect = owner.GetActiveAspect<IFireControlAspect>();
			
			// Units are hidden directly because currentState starts at Disabled, where
			// SetState(Disabled) would return early.
			energy.SetActive(false);
			ammo.SetActive(false);
		}

		public void Release() {
			SetState(State.Disabled);
		}

		protected void Update() {
			// The bar stays disabled without an ammo module config, or when the owner is missing,
			// destroyed or not the user's own.
			if (fireControlAspect?.ActiveGun?.GunConfig?.AmmoModuleConfig == null
			    || fireControlAspect?.Owner == null
			    || fireControlAspect.Owner.IsDestroyed
			    || !fireControlAspect.Owner.BelongsToUser) {
				SetState(State.Disabled);
				return;
			}

			bool isEnergyGun = fireControlAspect.ActiveGun.GunConfig.AmmoModuleConfig is GunEnergyAmmoModuleConfig;
			SetState(isEnergyGun ? State.Energy : State.Ammo);

			if (isEnergyGun) {
				energy.SetPercent(fireControlAspect.ActiveGun.AmmoPercent);
				energy.SetReloading(fireControlAspect.ActiveGun.IsReloading, fireControlAspect.ActiveGun.ReloadingPercent);
			} else {
				ammo.SetPercent(fireControlAspect.ActiveGun.AmmoPercent);
				ammo.SetReloading(fireControlAspect.ActiveGun.IsReloading, fireControlAspect.ActiveGun.ReloadingPercent);
			}
		}

		protected void SetState(State newState) {
			if (currentState == newState) {
				return;
			}
			
			energy.SetActive(newState == State.Energy);
			ammo.SetActive(newState == State.Ammo);
			currentState = newState;
		}
	}
}

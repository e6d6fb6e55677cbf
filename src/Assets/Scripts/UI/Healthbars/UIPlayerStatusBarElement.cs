/*
 * Drives a world-attached status bar for one player: health, extra health, rage, name, affector
 * icons, reload state and, in death match, collected water bottles. Initialize binds the element
 * to a health aspect, subscribes to that object's health, team, rage, affector and water events,
 * and pushes the current values at once. OnRelease undoes those subscriptions, and OnObjectDestroy
 * drops the non-health ones when the owner is destroyed. Each frame Update tests whether the
 * anchored position lies inside the canvas bounds, and content shows only when that test and the
 * caller's visibility flag are both true. Extra health is drawn by keeping the health bar short by
 * a tracked shield amount.
 */
using System;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Extensions;
using Core;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.Aspects.HealthAspects;
using Core.Shared.GameLogic.Data;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;
using Debug = Core.Debug;

namespace Assets.Scripts.UI.Healthbars {
	public class UIPlayerStatusBarElement : UIAttachedElement, IPoolObject, IAutoReleasable<UIPlayerStatusBarElement> {
		// ReSharper disable once UnusedAutoPropertyAccessor.Local
		public event Action<UIPlayerStatusBarElement> OnNeedRelease;

		[SerializeField, UsedImplicitly] private GameObject content;

		[SerializeField, UsedImplicitly] private UIHealthBar healthBar;

		[SerializeField] [UsedImplicitly] private UIHealthBar manaBar;

		[SerializeField] [UsedImplicitly] private UIHealthBar extraHealthBar;

		[SerializeField, UsedImplicitly] private UICastBar castBar;

		[SerializeField, UsedImplicitly] private UIPlayerName playerName;

		[SerializeField] [UsedImplicitly] private UIReloadingBar reloadingBar;

		[SerializeField, UsedImplicitly] private Assets.Scripts.UI.Healthbars.AffectorsIcon.UIPlayerAffectorIcon playerAffectorIcon;

		[SerializeField, UsedImplicitly] private UIPlayerWaterCollector playerWaterCollector;

		[SerializeField, UsedImplicitly] private Color allyColor = Color.green;

		[SerializeField, UsedImplicitly] private Color enemyColor = Color.red;

		/// <summary>
		/// Set in InternalInitialize from the health aspect's transform and passed, with the
		/// canvas, to the base Initialize.
		/// </summary>
		private Transform playerTransform;
		private HealthAspect healthAspect;
		private Canvas canvas;

		private HealthVisualAspectConfig healthVisualConfig;
		private IRageAspect rageAspect;
		private IReceiveAffectorAspect receiveAffectorAspect;
		private ContentAABBHelper contentAABBHelper;
		/// <summary>
		/// Last health value seen while extra health is active; each new value is compared with it
		/// to tell healing from damage.
		/// </summary>
		private float preHealth;
		/// <summary>
		/// Shield amount still subtracted from the health bar; damage lowers this before the bar
		/// itself moves.
		/// </summary>
		private float extraHealth;
		/// <summary>
		/// Looked up from the current mode data only while null, so it keeps its value across
		/// reuses of this pooled element.
		/// </summary>
		private DeathMatchMode deathMatchMode;
		/// <summary>
		/// Result of the last bounds test in Update; combined with isVisible to decide whether
		/// content is active.
		/// </summary>
		private bool inBounds = true;
		private bool isVisible = true;

		#region Initialization

		/// <summary>
		/// healthAspect and healthVisualConfig must be assigned before any subscription or push,
		/// since every handler reads them and the health setters return early on a null aspect.
		/// </summary>
		[UsedImplicitly]
		public void Initialize(HealthAspect healthAspect, Canvas canvas, HealthVisualAspectConfig newHealthVisualConfig) {
			this.canvas = canvas;
			this.healthAspect = healthAspect;
			healthVisualConfig = newHealthVisualConfig;

			healthAspect.OnHealthChange += SetHealthBarValue;
			healthAspect.OnHealthChange += SetExtraHealthBarValue;
			healthAspect.ExtraHealth.OnChangeValue += OnChangeExtraHealth;

			// Forced initial pushes show the current values without waiting for the first change
			// event.
			SetHealthBarValue(healthAspect.CurrentHealth, true);
			SetExtraHealthBarValue(healthAspect.CurrentHealth, true);

			healthAspect.Owner.OnDestroy += OnObjectDestroy;

			// rageAspect must be set before OnTeamChanged runs below, because that call decides
			// whether the rage bar is shown and subscribes to it.
			rageAspect = healthAspect.Owner.GetActiveAspect<IRageAspect>();
			receiveAffectorAspect = healthAspect.Owner.GetActiveAspect<IReceiveAffectorAspect>();
			if (receiveAffectorAspect != null) {
				receiveAffectorAspect.OnAddAffector += OnAddAffector;
				receiveAffectorAspect.OnRemoveAffector += OnRemoveAffector;
			}

			ITeamAspect teamAspect = healthAspect.Owner.GetActiveAspect<ITeamAspect>();
			if (teamAspect != null) {
				teamAspect.OnTeamChanged += OnTeamChanged;
			}
			
			// Without a team aspect the owner takes the local user's team, and Team0 if there is
			// no local user either.
			Team team = teamAspect?.Team ?? Client.Game.Data.Users.GetCurrent()?.InGameUserModel.Team ?? Team.Team0;
			// Called directly once so name and colours match the starting team.
			OnTeamChanged(team, healthAspect.Owner);
			
			if (deathMatchMode == null) {
				deathMatchMode = Client.Game.Data.ModeData as DeathMatchMode;
			}
			if (deathMatchMode != null) {
				playerWaterCollector.Initialize();
				// The water event is subscribed only under this flag, which is the same condition
				// OnRelease and OnObjectDestroy test before unsubscribing.
				if (healthVisualConfig.ShowCollectedWaterInDeathMatch) {
					playerWaterCollector.ShowCurrentWaterBottles(
						deathMatchMode.WaterController.GetCurrentBottlesCount(healthAspect.Owner.UserId));
					deathMatchMode.WaterController.OnPlayerWaterChanged += OnWaterBottlesCountChanged;
				}
			}

			// Helper for the per-frame test of this element's position against the canvas rect.
			contentAABBHelper = new ContentAABBHelper(canvas.transform as RectTransform,
								transform as RectTransform, false);
			
			InternalInitialize(healthAspect);
			
			// The reloading bar is optional; a prefab without one skips its setup.
			if (reloadingBar == null) {
				return;
			}
			
			reloadingBar.Initialize(healthAspect.Owner);
		}

		#endregion

		#region Public methods

		public void ShowCastBar(float time) {
			castBar.Show(true, time);
		}

		public void HideCastBar() {
			castBar.Show(false, 0);
		}

		public void SetActiveContent(bool status) {
			// The caller's flag is stored apart from inBounds so Update can reapply it when the
			// bounds result changes.
			isVisible = status;
			content.SetActive(isVisible && inBounds);
		}

		#endregion

		#region IPoolElement

		public void OnTake() { }

		// called by owner UIElementPool on before return to pool
		public void OnRelease() {
			if (healthAspect != null) {
				healthAspect.OnHealthChange -= SetHealthBarValue;
				healthAspect.OnHealthChange -= SetExtraHealthBarValue;
				healthAspect.ExtraHealth.OnChangeValue -= OnChangeExtraHealth;
				healthAspect.Owner.OnDestroy -= OnObjectDestroy;
				// The team aspect is not stored, so it is fetched again from the owner to
				// unsubscribe.
				ITeamAspect teamAspect = healthAspect.Owner.GetActiveAspect<ITeamAspect>();
				if (teamAspect != null) {
					teamAspect.OnTeamChanged -= OnTeamChanged;
				}
			}

			if (rageAspect != null) {
				rageAspect.OnRageChanged -= SetRageBarValue;
			}

			if (receiveAffectorAspect != null) {
				receiveAffectorAspect.OnAddAffector -= OnAddAffector;
				receiveAffectorAspect.OnRemoveAffector -= OnRemoveAffector;
			}

			// Mirrors the condition under which Initialize subscribed to the water event.
			if (deathMatchMode != null && healthVisualConfig.ShowCollectedWaterInDeathMatch) {
				deathMatchMode.WaterController.OnPlayerWaterChanged -= OnWaterBottlesCountChanged;
			}

			if (reloadingBar == null) {
				return;
			}
			
			reloadingBar.Release();
		}

		// called by user for return to pool
		// for subscribed NeedRelease event listener UIManaged as example
		protected override void Release() {
			OnNeedRelease.SafeInvoke(this);
		}

		#endregion

		[UsedImplicitly]
		protected override void Update() {
			base.Update();

			// Content is toggled only when the in-bounds result flips, not on every frame.
			bool newInBoundsValue = contentAABBHelper.TestAABB(AnchoredPosition);
			if (inBounds != newInBoundsValue) {
				inBounds = newInBoundsValue;
				SetActiveContent(isVisible);
			}
		}

		#region Private methods

		/// <summary>
		/// Resets the shield baseline: with 150 health and 50 extra, preHealth becomes 150 and the
		/// bar shows 100 of max. At zero extra health both tracked values return to zero, so the
		/// bar shows raw health.
		/// </summary>
		private void OnChangeExtraHealth(float extraHealth) {
			preHealth = healthAspect.CurrentHealth;
			this.extraHealth = extraHealth;
			healthBar.SetValue(healthAspect.CurrentHealth - extraHealth, healthAspect.MaxHealth.CurrentValue, true);
			if (extraHealth == 0f) {
				preHealth = 0f;
				this.extraHealth = 0f;
			}
		}

		private void OnTeamChanged(Team team, IGameObject gameObject) {
			// Exceptions are logged instead of rethrown, so a failure here does not escape into
			// the team event or into Initialize.
			try {
				if (healthAspect == null) {
					return;
				}
				
				UserInfo currentUser = Client.Game.Data.Users.GetCurrent();
				bool myTeam;
				bool myName = true;
				string ownerName = string.Empty;
				// With no current user, Team0 counts as ally and the name stays empty.
				if (currentUser == null) {
					Debug.Log("User are null! Is this tutorial?");
					myTeam = team == Team.Team0;
				} else {
					myTeam = team.IsAlly(Client.Game.Data.Users.GetCurrent().InGameUserModel.Team);

					UserInfo user = Client.Game.Data.Users.GetUser(healthAspect.Owner.UserId);
					ownerName = healthVisualConfig.ShowName
						? (user == null ? string.Empty : user.InGameUserModel.UserName)
						: string.Empty;
					// myName is true only when this bar belongs to the local user.
					myName = Client.Game.Data.Users.GetCurrent().InGameUserModel.UniqueId == healthAspect.Owner.UserId;
				}

				playerName.Initialize(ownerName, myTeam, myName, healthVisualConfig.ShowName);
				// The rage bar and the extra health bar are shown only when the config asks for
				// rage and the owner has a rage aspect.
				bool showEnergy = healthVisualConfig.ShowRage && rageAspect != null;
				manaBar.gameObject.SetActive(showEnergy);
				if (showEnergy) {
					rageAspect.OnRageChanged += SetRageBarValue;
					SetRageBarValue(rageAspect.CurrentRage);
				}

				extraHealthBar.gameObject.SetActive(showEnergy);

				healthBar.SetColor(myTeam ? allyColor : enemyColor);

				playerWaterCollector.SetColor(myTeam ? allyColor : enemyColor);
			} catch (Exception exception) {
				Debug.LogError(exception);
			}
		}

		private void OnObjectDestroy(IGameObject gameObject) {
			// Aspects are fetched again from the owner for unsubscribing; health subscriptions
			// stay until OnRelease.
			healthAspect.Owner.OnDestroy -= OnObjectDestroy;

			rageAspect = healthAspect.Owner.GetActiveAspect<IRageAspect>();
			if (rageAspect != null) {
				rageAspect.OnRageChanged -= SetRageBarValue;
			}

			ITeamAspect teamAspect = healthAspect.Owner.GetActiveAspect<ITeamAspect>();
			if (teamAspect != null) {
				teamAspect.OnTeamChanged -= OnTeamChanged;
			}

			if (deathMatchMode != null && healthVisualConfig.ShowCollectedWaterInDeathMatch) {
				deathMatchMode.WaterController.OnPlayerWaterChanged -= OnWaterBottlesCountChanged;
			}

			receiveAffectorAspect = healthAspect.Owner.GetActiveAspect<IReceiveAffectorAspect>();
			if (receiveAffectorAspect != null) {
				receiveAffectorAspect.OnAddAffector -= OnAddAffector;
				receiveAffectorAspect.OnRemoveAffector -= OnRemoveAffector;
			}
		}

		private void SetHealthBarValue(float value) {
			SetHealthBarValue(value, false);
		}

		private void SetExtraHealthBarValue(float value) {
			SetExtraHealthBarValue(value, false);
		}

		/// <summary>
		/// While extra health is active the bar lags raw health by the tracked shield: from 150
		/// with 50 shield, damage to 130 only cuts extraHealth to 30 and leaves the bar at 100;
		/// healing to 140 then shows 140 - 30 = 110.
		/// </summary>
		private void SetHealthBarValue(float value, bool force) {
			if (healthAspect == null) {
				return;
			}

			if (healthAspect.ExtraHealth.CurrentValue > 0) {
				if (preHealth < value) {
					preHealth = value;
					healthBar.SetValue(value  - extraHealth, healthAspect.MaxHealth.CurrentValue, force);
				}
				else {
					extraHealth -= preHealth - value;
					preHealth = value;
				}
			}
			else {
				healthBar.SetValue(value, healthAspect.MaxHealth.CurrentValue, force);
			}
		}

		private void SetExtraHealthBarValue(float value, bool force) {
			if (healthAspect == null) {
				return;
			}
			// The extra health bar is fed the full current health value, measured against max
			// health.
			extraHealthBar.SetValue(value, healthAspect.MaxHealth.CurrentValue, force);
		}
		
		private void SetRageBarValue(float value) {
			if (rageAspect == null) {
				return;
			}
			
			manaBar.SetValue(value, rageAspect.MaxRage.CurrentValue, false);
		}

		/// <summary>
		/// Returns early on a null aspect; otherwise shows content and hands the canvas and owner
		/// transform to the base Initialize.
		/// </summary>
		private void InternalInitialize(HealthAspect healthAspect) {
			if (healthAspect == null) {
				return;
			}

			SetActiveContent(true);

			playerTransform = healthAspect.transform;
			Initialize(canvas, playerTransform, 0);
		}

		protected void OnAddAffector(IAffector affector) {
			// Affectors whose config has no icon are ignored on add and on remove alike.
			if (affector.Config.IconAffector == null) {
				return;
			}
			playerAffectorIcon.Show(affector);
		}

		protected void OnRemoveAffector(IAffector affector) {
			if (affector.Config.IconAffector == null) {
				return;
			}
			playerAffectorIcon.Hide(affector);
		}

		private void OnWaterBottlesCountChanged(short uniqueId, int currentCount) {
			// The water event fires for every player; only this owner's id updates the counter.
			if (healthAspect.Owner.UserId == uniqueId) {
				playerWaterCollector.ShowCurrentWaterBottles(currentCount);
			}
		}

		#endregion
	}
}

/*
 * Shows floating combat and event text at world positions by taking a label from one of two pools,
 * applying a settings preset and adding a random horizontal offset. Each public Show method picks
 * a serialized preset. Most of them go through Show, which drops the request during tutorials,
 * when the performance tester disallows text, when this object is inactive, or when fog of war is
 * requested. The debug and damage methods skip those checks and run only in debug mode.
 * ShowMyDamage and ShowMyHeal first rewrite their shared preset from the amount, and a team id
 * recolors the label after it is shown.
 */
using System;
using Assets.Scripts.UI.Common;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using Assets.Scripts.UI.Patterns;

namespace Assets.Scripts.UI.EventText
{
	public class UITextManager : MonoBehaviour
	{
		[UsedImplicitly]
		[SerializeField] private UIEventText textPrefab;

		
		[UsedImplicitly]
		[SerializeField] private UIEventText textPicPrefab;

		[SerializeField] [UsedImplicitly]
		private UITextSettings debugTextSettings;

		[UsedImplicitly]
		[SerializeField] private UITextSettings healTextSettings;

		[SerializeField][UsedImplicitly]
		private UITextSettings damageTextSettings;

		[SerializeField][UsedImplicitly]
		private UITextSettings moneyTextSettings;

		[UsedImplicitly] [SerializeField]
		private UITextSettings waterTextSettings;

		[SerializeField][UsedImplicitly]
		private UITextSettings bonusInfoTextSettings;

		[SerializeField][UsedImplicitly]
		private UITextSettings bonusTimeTextSettings;

		[FormerlySerializedAs("critDamageTextSettings")]
		[UsedImplicitly]
		[SerializeField]
		private UICritTextSettings madeDamageTextSettings;

		[FormerlySerializedAs("critHealTextSettings")]
		[SerializeField] [UsedImplicitly]
		private UICritTextSettings madeHealTextSettings;

		[SerializeField][UsedImplicitly]
		private UITextSettings teleportRemainCooldownSettings;

		[UsedImplicitly] [SerializeField]
		private UITextSettings teleportMessageSettings;

		[SerializeField] [UsedImplicitly]
		private UITextSettings collectWaterMessageSettings;

		[SerializeField] private bool isDebugMode;
		[SerializeField] private Canvas canvas;
		[SerializeField] private float randomizePositionPower = 2.5f;

		/// <summary>
		/// textPool serves presets with useTextPicPrefab false and textPicPool serves those with it
		/// true. Both are created in Awake, so no Show method may run before Awake.
		/// </summary>
		private MonoBehaviourPool<UIEventText> textPool;
		private MonoBehaviourPool<UIEventText> textPicPool;

		private void Awake()
		{
			textPool = new MonoBehaviourPool<UIEventText>(textPrefab, transform, 40);
			textPicPool = new MonoBehaviourPool<UIEventText>(textPicPrefab, transform, 10);
			// Each pooled label receives the canvas through TextInitializer.
			textPool.Initialize(TextInitializer);
			textPicPool.Initialize(TextInitializer);
			// useTextPicPrefab is hidden in the Inspector, so this line routes the collect-water
			// preset to textPicPool. That preset then gets team outline coloring instead of text
			// coloring.
			this.collectWaterMessageSettings.useTextPicPrefab = true;
		}

		private void TextInitializer(UIEventText text)
		{
			text.Initialize(canvas);
		}

		public void ShowDebug(string message, Vector3 position, bool useFogOfWar = false)
		{
			// Unlike Show, this skips the tutorial, performance and active-object checks.
			if (!isDebugMode)
				return;

			ShowImplementation(message, position, debugTextSettings, useFogOfWar);
		}

		public void ShowTeleportText(String message, Vector3 position)
		{
			this.Show(message, position, this.teleportMessageSettings);
		}

		public void ShowTeleportCooldownTime(String message, Vector3 position)
		{
			this.Show(message, position, this.teleportRemainCooldownSettings);
		}

		public void ShowHeal(string message, Vector3 position)
		{
			this.Show(message, position, healTextSettings);
		}

		public void ShowDamage(string message, Vector3 position)
		{
			// Like ShowDebug, this bypasses the Show gate and appears only in debug mode.
			if (!isDebugMode)
				return;

			ShowImplementation(message, position, damageTextSettings, true);
		}

		public void ShowMyDamage(string message, Vector3 position, float damage)
		{
			// The shared preset is changed in place, so each call overwrites the values left by
			// the previous one.
			UpdateSettings(madeDamageTextSettings, damage);
			this.Show(message, position, madeDamageTextSettings);
		}

		private void UpdateSettings(UICritTextSettings settings, float damage)
		{
			// Abs makes negative amounts scale the same way as positive ones.
			damage = Mathf.Abs(damage);

			// coef is not clamped here, but Color.Lerp and Mathf.Lerp clamp it to 0..1. With the
			// defaults, an amount of -100 gives coef 0.5, font size 39 and duration 2.25. An
			// amount of 400 gives coef 2, which clamps to size 50 and duration 3.
			var coef = damage/settings.maxDamage;

			settings.fontColor = Color.Lerp(settings.startFontColor, settings.endFontColor, coef);
			// The int cast truncates the interpolated size toward zero.
			settings.fontSize = (int) Mathf.Lerp(settings.startFontSize, settings.endFontSize, coef);
			settings.duration = Mathf.Lerp(settings.startDuration, settings.endDuration, coef);


			// Random.Range on floats includes both ends, so with the default ranges x lands in
			// -1..1 while y and z stay 1. When randomizeSpeed is false, the speed already in the
			// preset is kept.
			if (settings.randomizeSpeed)
			{
				var speed = new Vector3();
				speed.x = UnityEngine.Random.Range(settings.speedStartRandomRange.x, settings.speedEndRandomRange.x);
				speed.y = UnityEngine.Random.Range(settings.speedStartRandomRange.y, settings.speedEndRandomRange.y);
				speed.z = UnityEngine.Random.Range(settings.speedStartRandomRange.z, settings.speedEndRandomRange.z);
				settings.speed = speed;
			}

		}

		public void ShowMyHeal(string message, Vector3 position, float heal)
		{
			UpdateSettings(madeHealTextSettings, heal);
			this.Show(message, position, madeHealTextSettings);
		}

		public void ShowMoney(string message, Vector3 position)
		{
		    this.Show(message, position, moneyTextSettings);
		}

		public void ShowWater(string message, Vector3 position, int teamId = -1)
		{
			Show(message, position, waterTextSettings);
		}

		public void ShowBonusTime(string message, Vector3 position)
		{
			this.Show(message, position, bonusTimeTextSettings);
		}

		public void ShowBonusInfo(string message, Vector3 position, bool useFogOfWar = false, int teamId = -1)
		{
			this.Show(message, position, bonusInfoTextSettings, useFogOfWar, teamId);
		}

		public void ShowCollectWaterInfo(string message, Vector3 position, int teamId = -1)
		{
			this.Show(message, position, this.collectWaterMessageSettings, teamId: teamId);
		}

		private void Show(string message, Vector3 position, UITextSettings settings, bool useFogOfWar = false, int teamId = -1)
		{
			// This is the common gate for every Show-based message.
			if ((UITestPerformance.Instance != null && !UITestPerformance.Instance.CanShowText) || GameState.AnyTutorialState() || !this.gameObject.activeInHierarchy)
				return;

			// Requests flagged for fog of war stop here and are never passed on.
			if (useFogOfWar)
				return;

			ShowImplementation(message, position, settings, useFogOfWar, teamId);
		}

		private void ShowImplementation(string message, Vector3 position, UITextSettings settings, bool useFogOfWar = false, int teamId = -1)
		{
			// Only x and z are shifted, each by a uniform value within plus or minus
			// randomizePositionPower (2.5 by default), so labels at one spot spread apart. y is
			// kept.
			position += new Vector3(UnityEngine.Random.Range(-randomizePositionPower, randomizePositionPower), 0f, UnityEngine.Random.Range(-randomizePositionPower, randomizePositionPower));
			var pool = settings.useTextPicPrefab ? textPicPool : textPool;
			var text = pool.Take();
			text.SetupText(settings);
			text.Show(message, position);
			// -1 means no team coloring. 0 selects Team1Color and any other id selects Team2Color.
			if (teamId != -1)
			{
				var commonSettings = UIBattleManager.Instance.CommonSettings;
				var color = teamId == 0 ? commonSettings.Team1Color : commonSettings.Team2Color;

				// Picture labels take the team color on their outline, plain labels on their text.
				if (settings.useTextPicPrefab)
				{
					text.SetupOutlineColor(color);
				}
				else
				{
					text.SetupColor(color);
				}
			}
		}
	}

	[Serializable]
	public partial class UICritTextSettings : UITextSettings
	{
		/// <summary>
		/// These defaults apply when the object is constructed; serialized values replace them when
		/// Unity loads the preset.
		/// </summary>
		public UICritTextSettings()
		{
			startFontSize = 28;
			endFontSize = 50;
			startFontColor = Color.white;
			endFontColor = Color.white;
			startDuration = 1.5f;
			endDuration = 3f;
			speedStartRandomRange = new Vector3(-1, 1, 1);
			speedEndRandomRange = new Vector3(1, 1, 1);
			this.maxDamage = 200;
		}
		/// <summary>
		/// UpdateSettings interpolates each start/end pair by the absolute amount divided by
		/// maxDamage.
		/// </summary>
		public int startFontSize;
		public int endFontSize;
		public Color startFontColor;
		public Color endFontColor;
		public float startDuration;
		public float endDuration;
		public bool randomizeSpeed;
		/// <summary>
		/// This is the amount at which the end values are reached; larger amounts give the same
		/// result.
		/// </summary>
		public float maxDamage;
	}
}

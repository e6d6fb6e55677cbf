/*
 * Shows how much time a perk has left on a UI element. Callers choose a mode with SetExpiration,
 * ShowDuration or ShowInventoryExpiration; each sets flags and looks up the perk's full duration
 * from the first id. UpdateFillingVisibility turns the back sprite, both fill sprites and the
 * label on or off from those flags. Update then recomputes, every frame, the fill amounts, the
 * countdown text and the back colour by comparing the stored expiration time with UTC now. None of
 * these elements show unless the looked-up duration is positive.
 */
using Core;
using Core.Helpers;
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace UI.UGUI
{
	public class PerkUIHandler : UIHandler
	{
		public string[] ids;

		public string publicName = "NoNamePerk";

		[SerializeField]
		private Image backSprite;

		[SerializeField]
		private Color greenColor;

		[SerializeField]
		[FormerlySerializedAs("redColor")]
		private Color expiriedColor;

		[SerializeField]
		private Color removedColor;

		[SerializeField]
		private Image durationSprite;

		[SerializeField]
		private Image durationSprite2;

		[SerializeField]
		private Text durationLabel;

		[SerializeField]
		private Color expirationColor;

		[SerializeField]
		private Color durationColor;

		private bool showRemoved;

		private bool showExpiration;

		private bool showTimeLabel;

		private bool showDuration;

		private DateTime expirationTime;

		private int duration;

		public void SetAsRemoved()
		{
			showRemoved = false;
			showExpiration = false;
			showTimeLabel = false;
			UpdateFillingVisibility();
			UpdateFiling();
			if (durationSprite != null)
			{
				durationSprite.gameObject.SetActive(value: false);
			}
		}

		public void SetExpiration(DateTime expirationTime, bool showLabel = false)
		{
			showExpiration = true;
			showTimeLabel = showLabel;
			this.expirationTime = expirationTime;
			// Only ids[0] is used for the duration lookup, so ids must hold at least one element
			// before this is called.
			duration = GunUpgradeUIHandler.GetPerkDuration(ids[0]);
			UpdateFillingVisibility();
			UpdateFiling();
		}

		public void ShowInventoryExpiration(Vector3 localPos)
		{
			showTimeLabel = true;
			// This overwrites the serialized expiration colour, so from here on the label uses
			// durationColor in expiration mode as well.
			expirationColor = durationColor;
			UpdateFillingVisibility();
			UpdateFiling();
			if (durationLabel != null)
			{
				durationLabel.transform.localPosition = localPos;
			}
		}

		public void ShowDuration()
		{
			showDuration = true;
			showTimeLabel = true;
			duration = GunUpgradeUIHandler.GetPerkDuration(ids[0]);
			UpdateFillingVisibility();
			// Duration mode writes a fixed "+" label once. UpdateFiling only rewrites the label
			// when showExpiration is also set.
			UpdateDuration();
		}

		protected override void Awake()
		{
			base.Awake();
			if (durationLabel != null)
			{
				durationLabel.gameObject.SetActive(value: false);
			}
		}

		protected void OnEnable()
		{
			UpdateFillingVisibility();
		}

		protected override void Update()
		{
			base.Update();
			UpdateFiling();
		}

		private void UpdateFillingVisibility()
		{
			if (backSprite != null)
			{
				backSprite.gameObject.SetActive(showExpiration && duration > 0);
			}
			if (durationSprite != null)
			{
				durationSprite.gameObject.SetActive(showExpiration && duration > 0);
			}
			if (durationSprite2 != null)
			{
				durationSprite2.gameObject.SetActive(showExpiration && duration > 0);
			}
			if (durationLabel != null)
			{
				durationLabel.gameObject.SetActive((showTimeLabel || showDuration) && duration > 0);
				durationLabel.color = ((!showDuration) ? expirationColor : durationColor);
			}
		}

		private void UpdateDuration()
		{
			// A negative duration leaves the label untouched. A zero duration still writes "+"
			// with a zero span, but the visibility check has already hidden the label.
			if (!showDuration || duration < 0)
			{
				return;
			}
			TimeSpan span = new TimeSpan(0, 0, duration);
			if (durationLabel != null)
			{
				durationLabel.text = "+" + StringFormatHelper.TimeSpanForGay(span);
			}
		}

		public void SetDurationLabelState(bool state)
		{
			if (durationLabel != null)
			{
				durationLabel.enabled = state;
			}
		}

		private void UpdateFiling()
		{
			if (showExpiration && duration >= 0)
			{
				// Remaining time is measured against UtcNow, so expirationTime must be a UTC
				// value.
				TimeSpan timeSpan = expirationTime - DateTime.UtcNow;
				bool flag = timeSpan.TotalSeconds < 0.0;
				// This is the share of the full duration that is left. With duration 3600 and 1800
				// s remaining, num is 0.5, so the fills become 0.125 and 0.175. After expiry num
				// turns negative and the first fill clamps to 0. A zero duration gives 0.
				float num = ((duration > 0) ? ((float)(timeSpan.TotalSeconds / (double)((float)duration))) : 0f);
				if (durationSprite != null)
				{
					durationSprite.fillAmount = Mathf.Clamp01(num * 0.25f);
				}
				if (durationSprite2 != null)
				{
					durationSprite2.fillAmount = Mathf.Clamp01(num * 0.25f + 0.05f);
				}
				if (durationLabel != null)
				{
					// Once the time has run out the label is blanked instead of showing a negative
					// span.
					durationLabel.text = ((!(timeSpan.TotalSeconds > 0.0)) ? string.Empty : StringFormatHelper.TimeSpanForGay(timeSpan));
				}
				if (backSprite != null)
				{
					// The back colour switches to expiriedColor as soon as the remaining seconds
					// drop below zero.
					backSprite.color = (flag ? expiriedColor : greenColor);
				}
			}
		}
	}
}

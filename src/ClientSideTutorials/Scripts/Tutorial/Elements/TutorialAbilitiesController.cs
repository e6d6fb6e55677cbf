/*
 * Drives the tutorial ability buttons: rage decides which buttons are interactable, and each use
 * starts a cooldown shown by a fill image and a seconds counter. Awake registers the singleton and
 * refreshes the buttons with a rage of -1. SetUnit subscribes OnRageChanged to the unit's rage
 * aspect. UseAbility checks reload and rage, starts the cooldown and casts the skill through the
 * player unit's tutorial cast aspect. Update ticks the cooldowns down each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.Aspects;
using System;
using ClientSideTutorials.Aspects;

namespace ClientSideTutorials.Scripts.Tutorial.Elements
{
    [Serializable]
	public class Ability
	{
		/// <summary>
		/// Matched against the requested skill type in UseAbility.
		/// </summary>
		public TutorialSkillsTypes AbilityName;
        public Image FillImage;
		public Text FillTimeText;
		public Button AbilityButton;

		[HideInInspector]
		public float CurrentReloadingTime;
		public float ReloadingTime = 5.0f;
		public float RageCost = 20.0f;
		[HideInInspector]
		public bool IsReloading = false;
		[HideInInspector]
		public bool IsGlowShowed = false;
		public GameObject GlowImage;
	}

	public class TutorialAbilitiesController : MonoBehaviour
	{
		public static TutorialAbilitiesController Instance { get; private set; }

		private IGameObject Unit { get { return TutorialControlHandler.Instance.Unit; } }

		public List<Ability> Abilities = new List<Ability>();

		private void Awake()
		{
			Instance = this;
			// Passing -1 makes any ability with a non-negative RageCost start non-interactable.
			OnRageChanged(-1);
		}

		public void SetUnit(IGameObject unit)
		{
			var rageAspect = unit.GetActiveAspect<IRageAspect>();
			rageAspect.OnRageChanged += OnRageChanged;
		}

		private void OnRageChanged(float newValue)
		{
			foreach (var ability in Abilities)
			{
				// With RageCost 20, a rage of 15 disables the button. At 20 it enables the button,
				// and a glow not yet shown is switched on.
				ability.AbilityButton.interactable = ability.RageCost <= newValue;
				if (!ability.IsGlowShowed && ability.AbilityButton.interactable)
				{
					ability.GlowImage.SetActive(true);
				}
			}
		}

		private void Update()
		{
			foreach (var curAbil in Abilities)
			{
				if (curAbil.IsReloading)
				{
					curAbil.CurrentReloadingTime -= Time.deltaTime;
					if (curAbil.CurrentReloadingTime <= 0)
					{
						curAbil.IsReloading = false;
						curAbil.FillImage.gameObject.SetActive(false);
						return;
					}
					else
					{
						// Fill falls from 1 to 0; e.g. 3.7 of 5 seconds left gives fill 0.74 and
						// text 3, since the int cast truncates.
						curAbil.FillImage.fillAmount = curAbil.CurrentReloadingTime / curAbil.ReloadingTime;
						curAbil.FillTimeText.text = ((int)curAbil.CurrentReloadingTime).ToString();
					}
				}
			}
		}

		public void UseBumerang()
		{
			UseAbility(TutorialSkillsTypes.Boomerang);
		}

		public void UseFlameGrenade()
		{
			UseAbility(TutorialSkillsTypes.FlameGrenade);
		}

		public void UseAbility(TutorialSkillsTypes skillType)
		{
			if (Unit == null)
				return;
			foreach (var curAbil in Abilities)
			{
				if (!curAbil.AbilityName.Equals (skillType))
					continue;
				
				if (curAbil.IsReloading)
					return;
				var _rageAspect = Unit.GetActiveAspect<IRageAspect>();
				// Too little rage returns without starting the cooldown. No rage is deducted in
				// this method.
				if(_rageAspect.CurrentRage < curAbil.RageCost)
				{
					return;
				}
				curAbil.CurrentReloadingTime = curAbil.ReloadingTime;
				curAbil.IsReloading = true;
				curAbil.FillImage.gameObject.SetActive(true);
                curAbil.FillImage.fillAmount = curAbil.CurrentReloadingTime / curAbil.ReloadingTime;
                curAbil.FillTimeText.text = ((int)curAbil.CurrentReloadingTime).ToString();
                var castSkillAspect = (TutorialCastSkillAspect)TutorialControlHandler.Instance.Unit.GetActiveAspect<ICastSkillsAspect>();
                castSkillAspect.CastTutorialSkill (skillType);
            }
        }
	}
}

using static Core.Client;
using Core.Shared.GameLogic.GameObjects;
using InGameTutorialsAssistants.AbilityAssistants;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Abilities
{
	/// <summary>
	/// Consumable button that also requires remaining uses and shows a count label.
	/// </summary>
	public class UIConsumableItemButton : UIAbilityButton
	{
		[SerializeField] protected Text countText;

		//для звездана 1й способности - юзать способности рекомендованной последовательностью
		[SerializeField]
		protected SkillConfigWithAssistantLogic[] assistantConfigs;

		protected SkillConsumableConfig ConsumableConfig;
		protected int CountOfUses;
		/// <summary>
		/// int.MaxValue guarantees that the first real count is written to the label.
		/// </summary>
		private int lastCountOfUses = int.MaxValue;

		//см бейс
		public override void Initialize(SkillConfig consumableConfig, IGameObject unitObject)
		{
			// The cast happens before base.Initialize because the base calls overrides that may
			// rely on it.
			ConsumableConfig = consumableConfig as SkillConsumableConfig;

			base.Initialize(consumableConfig, unitObject);
		}

		//см бейс
		protected override void FindAssistantLogic(SkillConfig elementConfig)
		{
			//для данного предмета - если есть что помочь с порядком использования - помогаем (неважно звездан или нет)
			if (assistantConfigs != null && PlayFabUserInfoCtrl.currentLevel <= maxLevelToShowAssistant)
				foreach (var config in assistantConfigs)
					if (config.Config == elementConfig)
					{
						assistantLogic = config.AbilitiesTutorialLogic;
						break;
					}
		}


		//см бейс
		protected override void Update()
		{
			base.Update();
			UpdateCounter();
		}

		//см бейс
		protected override bool CanCast()
		{
			// Until UpdateCounter runs, CountOfUses is 0, so the item counts as unavailable.
			return base.CanCast() && CountOfUses > 0;
		}

		//чтоб не засоряли chanegWatcher обновляем и выводим счетчик здесь
		protected void UpdateCounter()
		{
			if (UnitObject != null && Skill is SkillConsumable consumable)
			{
				CountOfUses = consumable.CountOfUses;
				if (lastCountOfUses != CountOfUses)
				{
					countText.text = CountOfUses.ToString();
					lastCountOfUses = CountOfUses;
				}
			}
		}
	}
}

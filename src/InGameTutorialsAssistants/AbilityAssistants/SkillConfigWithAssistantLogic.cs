/*
 * Pairs a skill config with the tutorial logic that decides when to remind the player about that
 * skill, so both can be assigned together in the inspector.
 */
using Core.Shared.GameLogic.GameObjects;
using System;

namespace InGameTutorialsAssistants.AbilityAssistants
{
	[Serializable]
	public class SkillConfigWithAssistantLogic
	{
		public SkillConfig Config;
		public AbilitiesTutorialAssistantSharedLogic AbilitiesTutorialLogic;
	}
}

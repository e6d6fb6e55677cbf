/*
 * Skill tags; CanBeSilenced is the only member, with the value 0.
 */
using Core.GameLogic;
using Core.GameLogic.Morphing;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;

namespace Core.Shared.GameLogic.GameObjects
{
	public enum SkillTags
	{
		CanBeSilenced,
	}
}

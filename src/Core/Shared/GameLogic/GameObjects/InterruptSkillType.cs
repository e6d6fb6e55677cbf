/*
 * Chooses whether interrupting a skill applies its cooldown or skips it.
 */
namespace Core.Shared.GameLogic.GameObjects
{
	public enum InterruptSkillType
	{
		InterruptWithCoolDown,
		InterruptWithoutCoolDown
	}
}

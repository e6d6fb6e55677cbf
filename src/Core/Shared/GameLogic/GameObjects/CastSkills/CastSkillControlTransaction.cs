/*
 * Explicit values 0 to 2 pick one of three cast-skill control sources; ByUserControlledUnit is the
 * default.
 */
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.TargetingSystem;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.GameObjects.CastSkills
{
	[System.Serializable]
	public enum CastSkillControlTransaction
	{
		ByUserControlledUnit = 0,
		ByUserObject         = 1,
		BySelfObject         = 2,
	}
}

/*
 * Two ways of removing an object; KillSelf is 0 and Destroy is 10.
 */
using System;
using Core.Shared.GameLogic.GameObjects.Actions;

namespace Core.Shared.GameLogic.GameObjects.Actions
{
	[Serializable]
	public enum DestroyObjectActionType
	{
		KillSelf,
		Destroy = 10
	}
}

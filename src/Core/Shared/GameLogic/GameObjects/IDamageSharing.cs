/*
 * Applies damage sharing to a float damage context on behalf of an owner.
 */
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
	public interface IDamageSharing
	{
		void Use(ContextFloatValue damageContext, IGameObject owner);
	}
}

/*
 * Empty ScriptableObject base that GameObjectConfig and PersonalOffsetConfig derive from.
 */
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	public class UnionConfig : ScriptableObject
	{
	}
}

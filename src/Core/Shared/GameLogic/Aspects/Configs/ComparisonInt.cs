/*
 * Integer counterpart of ComparisonFloat, used by CollisionCountConditionConfig to test collision
 * counts.
 */
using System;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	[Serializable]
public struct ComparisonInt
	{
		[UnityEngine.SerializeField] public Comparison Comparison;
		[UnityEngine.SerializeField] public int Value;

		/// <summary>
		/// The measured value goes on the left: with {Less, 3}, a count of 2 passes and a count of
		/// 3 fails. An unknown operator logs an error and returns false.
		/// </summary>
		public bool Compare(int valueForCompare)
		{
			switch (Comparison)
			{
				case Comparison.Less:
					return valueForCompare < Value;
				case Comparison.LessOrEqual:
					return valueForCompare <= Value;
				case Comparison.Equal:
					return valueForCompare == Value;
				case Comparison.MoreOrEqual:
					return valueForCompare >= Value;
				case Comparison.More:
					return valueForCompare > Value;
				default:
					Debug.LogError("Unsoported compare type!?");
					return false;
			}
		}
	}
}

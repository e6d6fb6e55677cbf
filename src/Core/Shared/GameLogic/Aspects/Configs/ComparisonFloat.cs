/*
 * Compares a measured float against the configured Value with the chosen operator. An unknown
 * operator logs an error and yields false.
 */
using System;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	/// <summary>
	/// Сравнивает типы Float
	/// </summary>
	[Serializable]
	public struct ComparisonFloat
	{
		[UnityEngine.SerializeField] public Comparison Comparison;
		[UnityEngine.SerializeField] public float Value;

		public bool Compare(float valueForCompare)
		{
			switch (Comparison)
			{
				case Comparison.Less:
					return valueForCompare < Value;
				case Comparison.LessOrEqual:
					return valueForCompare <= Value;
				case Comparison.Equal:
					// float.Epsilon is the smallest positive float, so this passes only when the
					// difference is exactly zero.
					return Math.Abs(valueForCompare - Value) < float.Epsilon;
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

/*
 * Operators that the comparison structs apply with the measured value on the left and their
 * configured Value on the right; for example, Less means measured < Value.
 */
using System;

using Core.Shared.GameLogic.GameObjects;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	/// <summary>
	/// Тип условия для сравнения
	/// </summary>
	
	[Serializable]
	[EnumInst()]
	public enum Comparison
	{
		[EnumInstFieldName("Less", "Сравнение <")]
		Less,
		[EnumInstFieldName("LessOrEqual", "Сравнение <=")]
		LessOrEqual,
		[EnumInstFieldName("Equal", "Cравнение ==")]
		Equal,
		[EnumInstFieldName("MoreOrEqual", "Сравнение >=")]
		MoreOrEqual,
		[EnumInstFieldName("More", "Сравнение >")]
		More,
	}
}

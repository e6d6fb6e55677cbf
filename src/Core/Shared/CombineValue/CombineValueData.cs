/*
 * Data types that initialize a ComplexValue from their Id and base value by passing themselves to
 * its InitializeValue. Because they derive from ComplexValueData, they can also be passed to
 * CombineValue.InitializeValue.
 */
using System;
using Core.Shared.ComplexValue;
using UnityEngine;

namespace Core.Shared.CombineValue
{
    [Serializable]
    public class CombineFloatData : ComplexValueData<float, FloatModificator, NumberModificaionType>, IComplexData
    {
        public override void InitializeValue(ComplexValue<float, FloatModificator, NumberModificaionType> combineValue, short userId)
        {
            combineValue.InitializeValue(this, userId);
        }
    }

    public class CombineBoolData : ComplexBoolData
    {
        public override void InitializeValue(ComplexValue<bool, BoolModificator, LogicalModificationType> combineValue, short userId)
        {
            combineValue.InitializeValue(this, userId);
        }
    }
}

/*
 * Serialized starting data for complex values: an Id hidden from the inspector and a base value.
 * Each concrete type hands itself to the matching value's InitializeValue, which copies the Id and
 * base and records the user id.
 */
using System;
using UnityEngine;

namespace Core.Shared.ComplexValue
{
    [Serializable]
    public abstract class ComplexValueData<TValue, TMod, TModType>
    where TMod : ComplexValueModificator<TValue, TModType>
    {
        [HideInInspector] public int Id;
        public TValue BaseValue;

        /// <summary>
        /// This double dispatch lets callers that hold only the abstract data initialize the right
        /// concrete value type.
        /// </summary>
        public abstract void InitializeValue(ComplexValue<TValue, TMod, TModType> complexValue, short userId);
    }


    [Serializable]
    public class ComplexFloatData : ComplexValueData<float, FloatModificator, NumberModificaionType>, IComplexData
    {
        public override void InitializeValue(
            ComplexValue<float, FloatModificator, NumberModificaionType> complexValue, short userId)
        {
            complexValue.InitializeValue(this, userId);
        }
    }

    [Serializable]
    public class ComplexBoolData : ComplexValueData<bool, BoolModificator, LogicalModificationType>, IComplexData
    {
        public override void InitializeValue(ComplexValue<bool, BoolModificator, LogicalModificationType> complexValue, short userId)
        {
            complexValue.InitializeValue(this, userId);
        }
    }
}

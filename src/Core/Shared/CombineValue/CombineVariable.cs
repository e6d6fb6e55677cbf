/*
 * Holds a value and raises OnChangeValue after a set that differs according to ValuesIsEqual.
 * Equal sets raise nothing, and subclasses may override the comparison or the property.
 */
using System;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Core.Shared.CombineValue
{
    public abstract class CombineVariable<TType> : ICombineVariable
    {
        private TType currentValue;
        
        protected CombineVariable(TType startValue, System.Action<TType> onChangeValue = null)
        {
            currentValue = startValue;
            // The constructor's callback is subscribed like any other handler and is not called
            // for the start value.
            if (onChangeValue != null) OnChangeValue += onChangeValue;
        }

        public virtual TType CurrentValue
        {
            get => currentValue;
            set
            {
                if (ValuesIsEqual(currentValue, value))
                    return;
                currentValue = value;
                if (OnChangeValue == null)
                    return;
                OnChangeValue(currentValue);
            }
        }

        public event System.Action<TType> OnChangeValue;

        protected virtual bool ValuesIsEqual(TType a, TType b)
        {
            return a.Equals(b);
        }
    }
}

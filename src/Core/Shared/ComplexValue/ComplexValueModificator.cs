/*
 * Modificators that transform a float or bool value, each with a type and a value. The owning
 * value sorts them by GetPriority, which is the enum's integer, and feeds each one the running
 * result and the base. Equality compares type and value rather than identity, which decides which
 * instance a removal takes.
 */
using System;
using UnityEngine;

namespace Core.Shared.ComplexValue
{

    [Serializable]
    public class FloatModificator : ComplexValueModificator<float, NumberModificaionType>, IModificator
    {
        [SerializeField] private NumberModificaionType modificationType;
        /// <summary>
        /// The constructor argument wins over this initializer, because field initializers run
        /// before the base constructor assigns Value through the override.
        /// </summary>
        [SerializeField] private float value = 1;

        public FloatModificator(NumberModificaionType modificatorType, float value) : base(modificatorType, value)
        {
        }

        public override NumberModificaionType ModificatorType
        {
            get => modificationType;
            set => modificationType = value;
        }

        public override float Value
        {
            get => value;
            set => this.value = value;
        }

        public override int GetPriority()
        {
            return ModificatorType.GetPriority();
        }

        /// <summary>
        /// For base 10, running result 15 and value 2: IncrementResult gives 17,
        /// IncrementMultiplicatedBase gives 35, MultiplicateResult gives 30, and MultiplicateBase
        /// gives 20, discarding every earlier modificator. An unknown type logs an error and
        /// returns Value itself.
        /// </summary>
        public override float ApplyTo(float newValue, float baseValue)
        {
            switch (ModificatorType)
            {
                case NumberModificaionType.IncrementResult:
                    return newValue + Value;
                case NumberModificaionType.IncrementMultiplicatedBase:
                    return newValue + baseValue * Value;
                case NumberModificaionType.MultiplicateResult:
                    return newValue * Value;
                case NumberModificaionType.MultiplicateBase:
                    return baseValue * Value;
                default:
                    Debug.LogError(
                        $"Can't find necessary modificationType type for float modificator equals {modificationType}");
                    return Value;
            }
        }

        /// <summary>
        /// Builds a new instance with the same type and value, which compares equal to the source.
        /// </summary>
        public IModificator Copy()
        {
            return new FloatModificator(ModificatorType, Value);
        }
    }


    [Serializable]
    public class BoolModificator : ComplexValueModificator<bool, LogicalModificationType>, IModificator
    {
        [SerializeField] private LogicalModificationType modificationType;
        [SerializeField] private bool value;

        public BoolModificator(LogicalModificationType modificatorType, bool value) : base(modificatorType, value)
        {
        }

        public override LogicalModificationType ModificatorType
        {
            get => modificationType;
            set => modificationType = value;
        }

        public override bool Value
        {
            get => value;
            set => this.value = value;
        }

        public override int GetPriority()
        {
            return ModificatorType.GetPriority();
        }

        /// <summary>
        /// Known types ignore both inputs and Value. The force variants return the same as the
        /// plain ones and can differ only in sort priority, so the last one applied decides;
        /// unknown types log and return Value.
        /// </summary>
        public override bool ApplyTo(bool newValue, bool baseValue)
        {
            switch (ModificatorType)
            {
                case LogicalModificationType.TurnOn:
                case LogicalModificationType.TurnOnForce:
                    return true;
                case LogicalModificationType.TurnOff:
                case LogicalModificationType.TurnOffForce:
                    return false;
                default:
                    Debug.LogError(
                        $"Can't find necessary modificationType type for bool modificator equals {modificationType}");
                    return Value;
            }
        }

        public IModificator Copy()
        {
            return new BoolModificator(ModificatorType, Value);
        }
    }

    [Serializable]
    public abstract class ComplexValueModificator<TValue, TModificatorType>
    {
        /// <summary>
        /// Assigns through the abstract properties, so each subclass's serialized fields receive
        /// the arguments.
        /// </summary>
        protected ComplexValueModificator(TModificatorType modificatorType, TValue value)
        {
            ModificatorType = modificatorType;
            Value = value;
        }

        public abstract TModificatorType ModificatorType { get; set; }

        public abstract TValue Value { get; set; }

        public abstract TValue ApplyTo(TValue value, TValue baseValue);
        /// <summary>
        /// Lower values sort first in CombineValue and so are applied earlier.
        /// </summary>
        public abstract int GetPriority();

        public override bool Equals(object comparer)
        {
            var otherMod = comparer as ComplexValueModificator<TValue, TModificatorType>;
            return otherMod.Value.Equals(Value) &&
                   otherMod.ModificatorType.Equals(ModificatorType);
        }
    }
}

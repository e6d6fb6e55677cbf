/*
 * Derives a value from a base value plus a list of modificators and recomputes it whenever the
 * modificators change. Callers add or remove modificators directly or under a string key, and a
 * new keyed modificator replaces the old one. Each change sorts a copy of the list by priority and
 * folds it over the base. Writing CurrentValue from outside only logs an error, so results go
 * through SetCurrentValue and raise OnChangeValue only when they differ.
 */
using System.Collections.Generic;
using Core.Shared.ComplexValue;
using UnityEngine.Networking;

namespace Core.Shared.CombineValue
{
    public abstract class CombineValue<TValue, TMod, TModType> : CombineVariable<TValue>
    where TMod : ComplexValueModificator<TValue, TModType>
    {
        private bool isReleased = true;
        protected int Id;
        protected List<TMod> selfModificators = new List<TMod>();
        protected short userId;
        /// <summary>
        /// Keyed modificators also live in selfModificators; this table only maps each key to the
        /// instance to remove.
        /// </summary>
        private Dictionary<string, TMod> modificatorsByKeys = new Dictionary<string, TMod>();

        protected CombineValue(TValue startValue, System.Action<TValue> onChangeValue = null) : base(startValue,
            onChangeValue)
        {
            BaseValue = startValue;
        }
        
        public TValue BaseValue { get; private set; }

        public override TValue CurrentValue
        {
            get => base.CurrentValue;
            set => Debug.LogError("In complex value for set CurrentValue use SetCurrentValue()!");
        }

        protected void SetCurrentValue(TValue value)
        {
            base.CurrentValue = value;
        }

        /// <summary>
        /// Replaces the base and recomputes with the modificators already present, so they survive
        /// InitializeValue.
        /// </summary>
        public void InitializeValue(ComplexValueData<TValue, TMod, TModType> data, short newUserId)
        {
            isReleased = false;
            Id = data.Id;
            BaseValue = data.BaseValue;
            userId = newUserId;
            CalculateCurrentValue();
        }

        /// <summary>
        /// Drops every modificator and the key table, so a later keyed removal finds nothing
        /// and returns false.
        /// </summary>
        public void Release()
        {
            selfModificators.Clear();
            modificatorsByKeys.Clear();
            SetCurrentValue(BaseValue);
            isReleased = true;
        }

        public void AddModificator(TMod modificator)
        {
            // A null modificator is ignored, but the value is still recomputed.
            if (modificator != null) selfModificators.Add(modificator);
            CalculateCurrentValue();
        }

        /// <summary>
        /// A null key just adds. With a key, SetModificator(m1, "a") followed by SetModificator(m2,
        /// "a") leaves m2 and not m1.
        /// </summary>
        public void SetModificator(TMod modificator, string key)
        {
            if (key != null)
            {
                RemoveModificatorByTagInternal(key);
                modificatorsByKeys[key] = modificator;
            }

            AddModificator(modificator);
        }

        public void RemoveModificator(TMod modificator)
        {
            if (RemoveModificatorInternal(modificator))
            {
                CalculateCurrentValue();
            }
        }

        public void RemoveModificator(string key)
        {
            if (RemoveModificatorByTagInternal(key))
            {
                CalculateCurrentValue();
            }
        }

        private bool RemoveModificatorInternal(TMod modificator)
        {
            if (modificator != null)
            {
                // Matches with Equals, which compares value and type, so of two identical +5
                // modificators the first one in the list is removed.
                for (int i = 0; i < selfModificators.Count; i++)
                {
                    if (selfModificators[i].Equals(modificator))
                    {
                        selfModificators.RemoveAt(i);
                        return true;
                    }
                }
            }

            return false;
        }

        private bool RemoveModificatorByTagInternal(string key)
        {
            if (key != null && modificatorsByKeys.ContainsKey(key))
            {
                TMod mod = modificatorsByKeys[key];
                // The key is dropped even when its modificator is no longer in the list.
                modificatorsByKeys.Remove(key);
                return RemoveModificatorInternal(mod);
            }

            return false;
        }

        private void CalculateCurrentValue()
        {
            TValue result = BaseValue;
            List<TMod> copySelfModificators = new List<TMod>(selfModificators);
            // Sorts by ascending priority; List.Sort is unstable, so equal priorities have no
            // guaranteed order. Order matters: base 10 with result +5 then result ×2 gives 30, and
            // the reverse gives 25.
            copySelfModificators.Sort((a, b) => a.GetPriority().CompareTo(b.GetPriority()));
            foreach (TMod mod in copySelfModificators)
            {
                result = mod.ApplyTo(result, BaseValue);
            }

            if (CurrentValue.Equals(result))
            {
                return;
            }

            SetCurrentValue(result);
        }
    }

    public class CombineFloatValue : CombineValue<float, FloatModificator, NumberModificaionType>
    {
        public CombineFloatValue(float startValue, System.Action<float> onChangeValue = null) : base(startValue, onChangeValue)
        {
        }
    }

    public class CombineBoolValue : CombineValue<bool, BoolModificator, LogicalModificationType>
    {
        public CombineBoolValue(bool startValue = false, System.Action<bool> onChangeValue = null) : base(startValue, onChangeValue) 
        {
        }
    }
}

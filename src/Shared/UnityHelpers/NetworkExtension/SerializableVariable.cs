/*
 * Typed value that is written to and read from a UNet stream and reports its changes. Subclasses
 * supply the wire format; this base supplies change detection.
 */
using System;
using UnityEngine.Networking;

namespace Shared.UnityHelpers.NetworkExtension
{
    public abstract class SerializableVariable<TType> : ISerializableVariable
    {
        public bool NecessarilySerialize { get; set; }
        public Action<ISerializableVariable> OnChange { get; set; }
        public event Action<TType> OnChangeValue;

        public virtual TType CurrentValue
        {
            get => currentValue;
            // Equal values are ignored. Otherwise the value is stored before OnChange and then
            // OnChangeValue fire, so both callbacks see the new value.
            set
            {
                if (ValuesIsEqual(currentValue, value))
                {
                    return;
                }
            
                currentValue = value;
                OnChange?.Invoke(this);
                OnChangeValue?.Invoke(currentValue);
            }
        }

        private TType currentValue;

        /// <summary>
        /// The start value is assigned to the field directly, so no change callbacks run for it.
        /// </summary>
        protected SerializableVariable(TType startValue, bool necessarilySerialize = true, 
            Action<TType> onChangeValue = null)
        {
            currentValue = startValue;
        
            if (onChangeValue != null)
            {
                OnChangeValue += onChangeValue;
            }
                
            NecessarilySerialize = necessarilySerialize;
        }

        public abstract void Serialize(NetworkWriter writer);

        public abstract void Deserialize(NetworkReader networkReader);

        /// <summary>
        /// Override this to change what counts as unchanged; the default calls Equals on the old
        /// value.
        /// </summary>
        protected virtual bool ValuesIsEqual(TType a, TType b)
        {
            return a.Equals(b);
        }
    }
}

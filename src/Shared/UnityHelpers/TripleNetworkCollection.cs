/*
 * Bidirectional registry that links values both to caller keys and to sequential ints. It keeps
 * four dictionaries in step: key to value, value to key, number to value and value to number.
 * Numbers start at 1 and grow with each add; nothing is removed, so a number is never reused.
 */
using System;
using System.Collections.Generic;

namespace Shared.UnityHelpers
{
    public class TripleNetworkCollection<TKey, TValue>
    {
        private int counter;
        readonly Dictionary<TKey, TValue> mainDictionary = new Dictionary<TKey, TValue>();
        readonly Dictionary<TValue, TKey> inverceMainDictionary = new Dictionary<TValue, TKey>();

        readonly Dictionary<int, TValue> numericDictionary = new Dictionary<int, TValue>();
        readonly Dictionary<TValue, int> inverceNumericDictionary = new Dictionary<TValue, int>();

        public int Add(TKey key, TValue value)
        {
            // A duplicate key or value throws before any dictionary changes; the value check scans
            // numericDictionary, so it is linear in the count.
            if (mainDictionary.ContainsKey(key))
            {
                throw new Exception($"You try add already exist element! key: {key} value: {value}");
            }
            else if (numericDictionary.ContainsValue(value))
            {
                throw new Exception($"You try add already exist value! key: {key} value: {value}");
            }

            counter++;
            mainDictionary.Add(key, value);
            inverceMainDictionary.Add(value, key);
            numericDictionary.Add(counter, value);
            inverceNumericDictionary.Add(value, counter);
            return counter;
        }

        /// <summary>
        /// Registers a value with a number only. Such values have no key, so GetKey,
        /// Contains(TValue) and ForEach do not see them. For example, Add("a", x) returns 1, Add(y)
        /// returns 2, and GetKey(2) then throws.
        /// </summary>
        public int Add(TValue value)
        {
            if (numericDictionary.ContainsValue(value))
            {
                throw new NotImplementedException($"You try add already exist element! value: {value}");
            }

            counter++;
            numericDictionary.Add(counter, value);
            inverceNumericDictionary.Add(value, counter);
            return counter;
        }

        /// <summary>
        /// The plain getters throw KeyNotFoundException for an unknown key or number; use
        /// SafelyGetValue or Contains to test first.
        /// </summary>
        public TValue GetValue(TKey key)
        {
            return mainDictionary[key];
        }

        public TValue GetValue(int number)
        {
            return numericDictionary[number];
        }

        public TKey GetKey(TValue value)
        {
            return inverceMainDictionary[value];
        }

        public TKey GetKey(int number)
        {
            // Resolves the number to its value, then the value to its key.
            return GetKey(GetValue(number));
        }

        public int GetNumber(TKey key)
        {
            return GetNumber(GetValue(key));
        }

        public int GetNumber(TValue value)
        {
            return inverceNumericDictionary[value];
        }

        /// <summary>
        /// Returns null both when the key is missing and when the value is not a TConvert.
        /// </summary>
        public TConvert SafelyGetValue<TConvert>(TKey key) where TConvert : class
        {
            TValue result;
            if (mainDictionary.TryGetValue(key, out result))
            {
                return result as TConvert;
            }

            return null;
        }

        public TConvert SafelyGetValue<TConvert>(int number) where TConvert : class
        {
            TValue result;
            if (numericDictionary.TryGetValue(number, out result))
            {
                return result as TConvert;
            }

            return null;
        }

        /// <summary>
        /// Scans keyed values linearly.
        /// </summary>
        public bool Contains(TValue value)
        {
            return mainDictionary.ContainsValue(value);
        }

        public bool Contains(TKey key)
        {
            return mainDictionary.ContainsKey(key);
        }

        public bool Contains(int number)
        {
            return numericDictionary.ContainsKey(number);
        }

        /// <summary>
        /// Visits keyed values only, in dictionary enumeration order, skipping any that are not
        /// TConvert.
        /// </summary>
        public void ForEach<TConvert>(Action<TConvert> action) where TConvert : class
        {
            foreach (var value in mainDictionary.Values)
            {
                var castValue = value as TConvert;
                if (castValue != null)
                {
                    action(castValue);
                }
            }
        }
    }
}

/*
 * Carries a mutable float together with the object that created it, plus an optional bag of extra
 * data keyed by string. The bag is created lazily on the first write. Add stores data under
 * auto-numbered ids, SetUseCustomId stores it under a key the caller picks, and Get reads either
 * kind back with a cast. Clone copies the value, the creator, the id counter and a new dictionary
 * whose entries still point at the same objects.
 */
using System.Collections.Generic;
using Core.Shared.GameLogic.Aspects;
using System.Linq;

namespace Core.Shared.GameLogic.GameObjects
{
    public class ContextFloatValue : IContext
    {
        private Dictionary<string, object> context;
        /// <summary>
        /// Next auto id handed out by Add; it only grows and is carried over by Clone.
        /// </summary>
        private int                        lastId;
        
        public ContextFloatValue(float value, IGameObject creator)
        {
            Value   = value;
            Creator = creator;
            context = null;
        }

        public float       Value   { get; private set; }
        public IGameObject Creator { get; private set; }

        public void SetValue(float newValue)
        {
            Value = newValue;
        }
        
        public void SetCreator(IGameObject creator)
        {
            Creator = creator;
        }

        public ContextFloatValue Clone()
        {
            var newObj = new ContextFloatValue(Value, Creator)
            {
                lastId  = lastId,
                context = context?.ToDictionary(entry => entry.Key,
                                                entry => entry.Value)
            };
            return newObj;
        }

        public bool ContainsKey(string id)
        {
            return context != null && context.ContainsKey(id);
        }

        /// <summary>
        /// For example, the first call stores data under "0" and returns "0", and lastId becomes 1.
        /// Custom ids share the same key space, so SetUseCustomId("0", x) overwrites that entry.
        /// </summary>
        public string Add(object data)
        {
            if (context == null)
            {
                context = new Dictionary<string, object>();
            }
            
            context[lastId.ToString()] = data;
            lastId++;
            return (lastId - 1).ToString();
        }

        public void SetUseCustomId<TType>(string id, TType data)
        {
            if (context == null)
            {
                context = new Dictionary<string, object>();
            }
            
            context[id] = data;
        }

        /// <summary>
        /// A missing key logs an error and returns defaultValue. A stored value of another type
        /// makes the cast throw InvalidCastException.
        /// </summary>
        public TObjectType Get<TObjectType>(string id, TObjectType defaultValue = default)
        {
            if (context != null && context.ContainsKey(id))
            {
                return (TObjectType)context[id];
            }

            Debug.LogError("Don't find data in context. Id: " + id);
            return defaultValue;
        }
    }
}

/*
 * Layered key-value store for a process. Data sits under string ids, and a clone starts an empty
 * layer that falls back to its parent on lookups. Add hands out sequential numeric ids, starting
 * after the root object stored under id 0. SetUseCustomId writes under a caller-chosen id. Clone
 * copies the counter, so the child continues numbering from the parent's position, and writes to
 * the child never reach the parent.
 */
using System.Collections.Generic;
using Core.Shared.GameLogic.Aspects;

namespace Core.Shared.GameLogic.GameObjects
{
  public class ProcessContext : IContext
    {
        /// <summary>
        /// Null in a fresh clone until its first write, which is why every reader checks for null.
        /// </summary>
        private Dictionary<string, object> contextData;

        private int currentId;

        public IGameObject RootObject { get; private set; }

        private ProcessContext previousContext;

        public ProcessContext(IGameObject rootObject)
        {
            RootObject = rootObject;
            // The root is stored under "0", and the counter then moves to 1 for the first Add.
            contextData = new Dictionary<string, object>() { { currentId.ToString(), rootObject } };
            currentId++;
        }

        /// <summary>
        /// Used only by Clone, which fills the fields itself.
        /// </summary>
        private ProcessContext() { }

        public bool ContainsKey(string id)
        {
            if (contextData != null && contextData.ContainsKey(id))
                return true;

            // Walks up the parent chain and returns false once no layer holds the id.
            return previousContext?.ContainsKey(id) ?? false;
        }

        public string Add(object data)
        {
            var value = currentId.ToString();

            if (contextData == null) contextData = new Dictionary<string, object>();

            // Dictionary.Add throws if the id already exists in this layer. For example, with the
            // counter at 3, SetUseCustomId("3", x) followed by Add makes Add throw.
            contextData.Add(value, data);
            
            currentId++;

            return value;
        }
        
        //Необходимость в данном методе есть, чтобы работать с результатом процесса
        //В стандартном режиме, можно добавлять данные через метод Add(т.е. id создается автомаотически)
        //Но т.к. самому нужно обрабатывать данные, в конечной ноде требуется метод добавления данных, но с возможностью задачи id
        public void SetUseCustomId<TType>(string id, TType data)
        {
            if (contextData == null) contextData = new Dictionary<string, object>();

            // The indexer overwrites any value in this layer. A parent's value under the same id
            // is shadowed, not changed.
            contextData[id] = data;
        }

        public TObjectType Get<TObjectType>(string id, TObjectType defaultValue = default)
        {
            if (contextData != null && contextData.ContainsKey(id))
            {
                // A match in this layer wins over the parents. The cast throws if the stored
                // object is not a TObjectType.
                return (TObjectType)contextData[id];
            }
            if (previousContext != null)
            {
                // The default is passed down, so a miss in every layer returns it.
                return previousContext.Get<TObjectType>(id, defaultValue);
            }
            return defaultValue;
        }

        public  ProcessContext Clone()
        {
            // Example: a parent holding ids 0 to 2 has currentId 3, so the clone's first Add
            // returns "3". The parent and the clone can then both hold a "3" in separate layers.
            return new ProcessContext { previousContext = this, currentId = currentId, RootObject = RootObject };
        }
    }
}

/*
 * A keyed data store. Add stores an object and returns its string id, SetUseCustomId stores under
 * an id the caller chooses, and Get reads a value back as a typed result.
 */
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects
{
    public interface IContext
    {
        bool ContainsKey(string id);
        string Add(object data);
        void SetUseCustomId<TType>(string id, TType data);

        TObjectType Get<TObjectType>(string id, TObjectType defaultValue = default(TObjectType));
    }
}

/*
 * Base for plain objects, rather than NetworkBehaviours, that receive variables through a
 * SmartSerializer. The serializer is created in the constructor, and registration and
 * deserialization are forwarded to it.
 */
using System;
using UnityEngine.Networking;

namespace Shared.UnityHelpers.NetworkExtension
{
    public abstract class BaseSmartSerializer : ISmartSerializerOwner
    {
        public event Action OnDeserializedValuesChange;
        
        private readonly INetworkBehaviour networkBehaviour;
        private SmartSerializer serializer;

        public abstract void InitializeSerializableVariables();
        
        protected BaseSmartSerializer(INetworkBehaviour networkBehaviour)
        {
            this.networkBehaviour = networkBehaviour;
            serializer = new SmartSerializer(this);
        }

        public void AddNewVariable(ISerializableVariable newVariable)
        {
            serializer.AddNewVariable(newVariable);
        }
        
        /// <summary>
        /// Raises OnDeserializedValuesChange only when the serializer reports that the initial
        /// state, or at least one dirty variable, was read.
        /// </summary>
        public virtual void OnDeserialize(NetworkReader networkReader, bool isInitialState)
        {
            if (serializer.OnDeserialize(networkReader, isInitialState))
            {
                OnDeserializedValuesChange?.Invoke();
            }
        }
    }
}

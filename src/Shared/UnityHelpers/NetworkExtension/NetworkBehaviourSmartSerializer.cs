/*
 * A UNet NetworkBehaviour that owns a smart serializer: incoming state is routed into a
 * SmartSerializer, and subclasses react through the OnDeserializedValuesChange hook.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Shared.UnityHelpers.NetworkExtension
{
    public abstract class NetworkBehaviourSmartSerializer : NetworkBehaviour, ISmartSerializerOwner
    {
        private SmartSerializer serializer;

        public abstract void InitializeSerializableVariables();

        public void AddNewVariable(ISerializableVariable newVariable)
        {
            serializer.AddNewVariable(newVariable);
        }
         
        /// <summary>
        /// The serializer is created lazily on the first initial-state message, so AddNewVariable
        /// and delta updates depend on an initial state having arrived first.
        /// </summary>
        public override void OnDeserialize(NetworkReader networkReader, bool isInitialState)
        {
            if (isInitialState)
            {
                CreateSerializer();
            }
            
            if (serializer.OnDeserialize(networkReader, isInitialState))
            {
                OnDeserializedValuesChange();
            }
        }

        protected virtual void OnDeserializedValuesChange()
        {
        }
        
        private void CreateSerializer()
        {
            if (serializer == null)
            {
                serializer = new SmartSerializer(this);
            }
        }

        private void UNetVersion()
        {
        }
        
        /// <summary>
        /// Writes nothing and returns false, which tells UNet that this component wrote no data in
        /// OnSerialize.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            return false;
        }
    }
}

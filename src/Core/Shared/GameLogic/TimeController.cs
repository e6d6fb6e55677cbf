/*
 * Hosts an InGameTime on a network object, creating it with itself as the owning behaviour. It
 * passes the inspector time type in Awake, ticks it every frame and forwards deserialization to
 * it.
 */
using JetBrains.Annotations;
using Shared.UnityHelpers.NetworkExtension;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic
{
    public class TimeController : NetworkBehaviour, INetworkBehaviour
    {
        [SerializeField] private TimeType timeType;
        public InGameTime InGameTime { get; }
        
        public TimeController()
        {
            // Built in the constructor, so the instance exists before Awake hands it the time
            // type.
            this.InGameTime = new InGameTime(this);
        }
        
        private void Awake()
        {
            this.InGameTime.InitializeTimeType(timeType);
        }

        protected void Update()
        {
            this.InGameTime.Update();
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            this.InGameTime.OnDeserialize(reader, initialState);
        }
    }
}

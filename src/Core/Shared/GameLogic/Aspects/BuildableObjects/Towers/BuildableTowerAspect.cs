/*
 * Client-side build progress of a tower, filled from network state. The initial state carries the
 * creation time, the total creation time and the finished flag. Later updates carry a state byte;
 * when stateBit is set in it, a finished flag and a creation time follow. Assigning IsFullyCreated
 * raises OnFullyCreated and plays the configured finish sound when true, or raises OnBeginCreation
 * when false.
 */
using System;
using Core.Aspects.Configs.CaptureConfigs.Towers;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

namespace Core.Shared.GameLogic.Aspects.BuildableObjects.Towers
{
    [NetworkAspectProcessor(GameObjectType.Tower)]
    public class BuildableTowerAspect : BaseNetworkAspect, IBuildableObjectAspect
    {
        private bool isFullyCreated;
        /// <summary>
        /// Bit 1 (value 2) of the update state byte marks that build fields follow.
        /// </summary>
        private const byte stateBit = 1 << 1;

        public float CreatablePercent { get; private set; }
        public Action OnBeginCreation { get; set; }
        public Action OnFullyCreated { get; set; }
        public float CreationTime { get; private set; }

        private BuildableTowerAspectConfig Config => GetConfig<BuildableTowerAspectConfig>();
        public short OwnerUniqueId { get; private set; }
        public string ObjectType { get; private set; }
        public float TotalCreationTime { get; private set; }

        /// <summary>
        /// The setter raises its events on every assignment, not only on change, so a repeated
        /// update raises them again.
        /// </summary>
        public bool IsFullyCreated
        {
            get { return isFullyCreated; }
            private set
            {
                isFullyCreated = value;
                if (isFullyCreated)
                {
                    OnFullyCreated?.Invoke();
                    if (Config.FinishBuildClip != null)
                    {
                        Client.Game.SoundFactory.PlayOneShot(Config.FinishBuildClip, gameObject);
                    }
                }
                else
                {
                    OnBeginCreation?.Invoke();
                }
            }
        }

        public override void StartAspect()
        {
        }

        protected override void OnDeserializeAspect(NetworkReader networkReader, bool isInitialState)
        {
            if (isInitialState)
            {
                // Reads must follow the writer's order: single, single, boolean.
                CreationTime = networkReader.ReadSingle();
                TotalCreationTime = networkReader.ReadSingle();
                IsFullyCreated = networkReader.ReadBoolean();
                return;
            }
            
            var state = networkReader.ReadByte();
            if (IsBitSerialized(stateBit, state))
            {
                // Updates put the boolean before the single, which is the reverse of the initial
                // layout. The creation time is read even when it is not used, so the reader stays
                // aligned.
                bool fullyCreated = networkReader.ReadBoolean();
                float creationTime = networkReader.ReadSingle();

                // The creation time is stored only while building. An update marking completion
                // keeps the previous value.
                if (!fullyCreated)
                {
                    CreationTime = creationTime;
                }

                IsFullyCreated = fullyCreated;
            }
        }

        public override void Release()
        {
        }
    }
}

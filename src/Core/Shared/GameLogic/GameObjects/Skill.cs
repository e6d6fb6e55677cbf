using System;
using Core.Shared.GameLogic.Configures;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// A skill of an object as the client sees it: the server sends its state, the cooldown left
    /// and its current target; the client counts the cooldown down between updates.
    /// </summary>
    public class Skill<TConfig> : ISkill where TConfig : SkillConfig
    {
        protected readonly TConfig config;

        private float cooldownEndTime;

        public Skill(TConfig config, IGameObject owner)
        {
            this.config = config;
            Owner = owner;
            State = SkillState.Ready;
        }

        public event Action<ISkill, SkillState> OnStateChange;

        public IGameObject Owner { get; }

        public SkillConfig Config => config;

        public bool IsReady => State == SkillState.Ready;

        public SkillState State { get; private set; }

        public IGameObject CurrentTarget { get; private set; }

        public float CurrentCooldownTime => Mathf.Max(0f, cooldownEndTime - Time.time);

        public void SetState(SkillState newState)
        {
            if (State == newState)
            {
                return;
            }

            State = newState;
            OnStateChange?.Invoke(this, newState);
        }

        public float GetCastTime()
        {
            return config.CastTime;
        }

        /// <summary>
        /// Reads the state as a byte, the cooldown left in seconds and the network id of the
        /// current target (0 for none), in that order.
        /// </summary>
        public virtual void OnCustomDeserialize(NetworkReader networkReader, bool isInitialState)
        {
            var newState = (SkillState)networkReader.ReadByte();
            cooldownEndTime = Time.time + networkReader.ReadSingle();
            var targetId = networkReader.ReadUInt32();
            CurrentTarget = targetId == 0 ? null : global::Core.Client.Game.Data.ModeData?.ObjectsContainer.GetObject(targetId);
            SetState(newState);
        }

        public virtual void UpdateClient()
        {
        }

        public virtual void Release()
        {
            OnStateChange = null;
            CurrentTarget = null;
        }
    }
}

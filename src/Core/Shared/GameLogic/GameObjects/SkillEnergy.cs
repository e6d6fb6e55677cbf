/*
 * Client-side energy meter for a skill, held between 0 and 100. Network state supplies the current
 * energy and its rate of change, and UpdateClient moves the energy by that rate every frame, so
 * the value keeps changing between updates. IsCumulatedAvailable reports whether energy may build
 * up while the controlled unit is morphing.
 */
namespace Core.Shared.GameLogic.GameObjects
{
    using UnityEngine.Networking;
    using UnityEngine;

    public class SkillEnergy : Skill<SkillEnergyConfig>
    {
        public const float MAX_ENERGY_VALUE = 100;

        private float energy;
        public float Energy
        {
            get
            {
                return energy;
            }
            private set
            {
                // Every write is clamped, so both network values and per-frame steps stay within
                // 0..MAX_ENERGY_VALUE; for example, 98 plus a step of 5 stores 100.
                value = Mathf.Clamp(value, 0, MAX_ENERGY_VALUE);
                energy = value;
            }
        }

        private float energySpeed;
        public float EnergySpeed
        {
            get
            {
                return energySpeed;
            }
            private set
            {
                energySpeed = value;
            }
        }

        public float EnergyPercent
        {
            get
            {
                return Energy / MAX_ENERGY_VALUE;
            }
        }

        private float lastSynhValue;

        private IGameObject subscribedObject;

        public SkillEnergy(SkillEnergyConfig skillConfig, IGameObject owner) : base(skillConfig, owner)
        {

        }

        public override void Release()
        {
            base.Release();
        }

        private bool IsCumulatedAvailable()
        {
            // Without CumulateInMorphing, build-up is blocked while the unit's morphing stack is
            // not empty; a null unit counts as not morphing.
            if (!config.CumulateInMorphing)
                return !(((IHasMorphing)Owner.GetUserControlledUnit())?.IsMorphingStackNotEmpty() ?? false);
            return true;
		}

		public override void OnCustomDeserialize(NetworkReader networkReader, bool isInitialState)
        {
            base.OnCustomDeserialize(networkReader, isInitialState);
            // Reads must follow the writer's order: base data, then energy, then speed.
            Energy = networkReader.ReadSingle();
            EnergySpeed = networkReader.ReadSingle();
		}
        
        public override void UpdateClient()
        {
            Energy += EnergySpeed * Time.deltaTime;
        }
    }
}

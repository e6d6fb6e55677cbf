/*
 * Turns the ability button into an energy-charged ultimate. It counts as cooling down while the
 * skill's cooldown runs or its energy is below 100%. While it can't be cast, it hides the icon and
 * shows an energy bar with a percentage, switching to the base seconds counter only when energy is
 * full but the cooldown still runs. A climb to full energy seen at a can-cast change replays a
 * particle effect. Its Update skips the base assistant and counter steps.
 */
using System;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.Configures.Skills;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Abilities
{
    public class UIUltimateButton : UIAbilityButton
    {
        #region Private Fields

        [SerializeField]
        protected Image ultimateProgressBackground;

        [SerializeField]
        protected Image ultimateProgress;

        [SerializeField]
        protected Text ultimateProgressCounter;

        [SerializeField]
        protected GameObject onReadyFxPrefab;
	    [SerializeField]
	    private Animator effectOnCanCast;

		/// <summary>
		/// Animator parameter hashes computed once for all instances.
		/// </summary>
		protected static int ANIMATOR_PULSATION = Animator.StringToHash("pulsation");
        protected static int ANIMATOR_PULSATION_ENERGY_BOOST = Animator.StringToHash("pulsationEnergyBoost");

        private GameObject _onReadyFx;

        /// <summary>
        /// Energy at the last can-cast change; used to detect the climb from below 1 to full.
        /// </summary>
        private float lastEnergyValue = 0f;

        #endregion Private Fields

        #region Protected Properties

        /// <summary>
        /// используется для получения текущей энергии (см. update)
        /// </summary>
        protected SkillEnergy EnergySkill
        {
            get { return Skill as SkillEnergy; }
        }

        protected float EnergyPercent
        {
            // A skill that isn't a SkillEnergy reads as 0, which keeps IsCooldown true.
            get { return EnergySkill?.EnergyPercent ?? 0f; }
        }

        #endregion Protected Properties

        #region Public Methods

        public override void Initialize(SkillConfig skillConfig, IGameObject unitObject)
        {
            CooldownCounter.enabled = false;
            base.Initialize(skillConfig, unitObject);
            // Applies the icon or progress layout at once instead of waiting for the watcher.
            OnCanCastStateChanged(CanCast());
        }

        private bool coolDownCounterEnabledState = true;

        protected override bool IsCooldown()
        {
            // Energy alone blocks casting: no cooldown left but 80% energy still counts as
            // cooldown.
            return  base.IsCooldown() || EnergyPercent < 1f;
        }

        //используется для отображения счетчика кд или прогрессбара энергии
        [JetBrains.Annotations.UsedImplicitly]
        protected override void Update()
        {
            if (!IsInteractable)
                return;

            canCastWatcher.CheckChanges();
            CheckCounterEnable();
            if (IsCooldown())
                UpdateCooldownTimerAndProgressbar();
        }

        //меняется состояние способности активна ли она в данный момент
        protected override void OnCanCastStateChanged(bool canCast)
        {
            //если достигли предела по энергии, то проигрываем fx
            if (EnergySkill != null && EnergyPercent >= 1f && lastEnergyValue < 1f)
                PlayreadyFx();
            //обновляем последнее состояние энергии
            if (EnergySkill == null)
                lastEnergyValue = 0f;
            else
                lastEnergyValue = EnergyPercent;

            if (!CurrentIcon)
                return;

            //если спел не кд, то нужно увеличивать текст и прогрессбар вместо иконки.
            DisabledIcon.enabled = false;
            // While the ultimate can't be cast, the percentage, bar and background show and the
            // icon hides; the disabled overlay stays off in both states.
            ultimateProgressCounter.gameObject.SetActive(!canCast);
            CurrentIcon.enabled = canCast;
            ultimateProgress.enabled = !canCast;
            ultimateProgressBackground.enabled = !canCast;

	        // The pulsation bool follows castability.
	        effectOnCanCast.SetBool(ANIMATOR_PULSATION, canCast);
        }

        /// <summary>
        /// MinValue sentinels force the first write; each later write happens only on change.
        /// </summary>
        private float lastEnergyPercent = float.MinValue;
        private float lastEnergyProgress = float.MinValue;

        protected override void UpdateCooldownTimerAndProgressbar()
        {
            CheckCounterEnable();
            // On the seconds-counter path, the base draws the cooldown and the percentage text is
            // cleared.
            if (coolDownCounterEnabledState)
            {
                base.UpdateCooldownTimerAndProgressbar();
                if (ultimateProgressCounter.text != string.Empty)
                    ultimateProgressCounter.text = string.Empty;
            }
            else
            {
                // в случае если кд прошло и прокнул только проценты
                int progress = Mathf.CeilToInt(EnergyPercent * 100);

                // The percentage rounds up: energy 0.421 shows 43 %.
                if (lastEnergyProgress != progress)
                {
                    lastEnergyProgress = progress;
                    ultimateProgressCounter.text = $"{lastEnergyProgress} %";
                }
            }
            

            // The fill is the energy fraction clamped to 0..1, whichever counter is shown.
            var energyPercent = Mathf.Clamp01(EnergyPercent);
            if (lastEnergyPercent != energyPercent)
            {
                lastEnergyPercent = energyPercent;
                ultimateProgress.fillAmount = lastEnergyPercent;
            }
        }
        #endregion Public Methods

        private void CheckCounterEnable()
        {
            // The seconds counter is on only while the real cooldown runs with full energy; its
            // enabled flag is written only on change.
            var currentCounterState = base.IsCooldown() && EnergyPercent >= 1f;
            if (coolDownCounterEnabledState != currentCounterState)
            {
                CooldownCounter.enabled = currentCounterState;
                coolDownCounterEnabledState = currentCounterState;
            }
        }

        private void PlayreadyFx()
        {
            try
            {
                // The effect is instantiated once under this button and reused. Stop, Clear and
                // Play restart it from the beginning, and any exception is logged instead of
                // thrown.
                if (!onReadyFxPrefab || onReadyFxPrefab == null)
                    return;


                if (!_onReadyFx)
                {
                    _onReadyFx = Instantiate<GameObject>(onReadyFxPrefab, transform);
                }

                var particles = _onReadyFx.GetComponent<ParticleSystem>();
                if (!particles)
                    return;
                particles.Stop();
                particles.Clear();
                particles.Play();
            }
            catch (Exception ex)
            {
                Core.Debug.LogError($"Error on ultimate fx'es': {ex}");
            }
        }
    }
}

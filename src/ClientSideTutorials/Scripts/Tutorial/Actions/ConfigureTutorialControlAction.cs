/*
 * Sets up tutorial input when its step starts, building a TutorialControlHandler from the two
 * joysticks and the abilities targeting config, then calls GameState.OnTutorial. Also declares
 * TutorialAction, the base for every tutorial step.
 */
using ClientSideTutorials.Scripts.Tutorial.Elements;
using Core.Configs.TargetingSystem;
using Core.UI.SlotsElements;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class ConfigureTutorialControlAction : TutorialAction
    {
        [SerializeField] private SlotJoystickElement movementJoystick;
        [SerializeField] private SlotJoystickElement firingJoystick;
        [SerializeField] private TargetingConfig abilitiesTargetingConfig;
        
        public override void StartAction()
        {
            var handler = new TutorialControlHandler(movementJoystick, firingJoystick, abilitiesTargetingConfig);

            GameState.OnTutorial();
        }
    }
    
    [System.Serializable]
    public abstract class TutorialAction : MonoBehaviour
    {
        /// <summary>
        /// Does nothing by default; each step overrides it with its own effect.
        /// </summary>
        public virtual void StartAction() { }
    }
}

/*
 * Sets the configured tutorial event to the configured value whenever any collider enters this
 * object's trigger, whatever that collider belongs to.
 */
namespace ClientSideTutorials.Scripts.Tutorial.Elements
{
    using UnityEngine;

    public class TutorialTriggerElement : MonoBehaviour
    {
        [SerializeField]
        private string tutorialName;

        [SerializeField]
        private bool tutorialValue;

        private void OnTriggerEnter(Collider other)
        {
            TutorialEventsCtrl.SetEvent(this.tutorialName, this.tutorialValue);
        }
    }
}

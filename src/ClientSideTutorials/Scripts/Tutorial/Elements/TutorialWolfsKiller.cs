/*
 * Fails the current tutorial wave through a trigger. When a game object that belongs to FailGroup
 * enters, it clears the wave through TutorialControlHandler and then sets every listed event to
 * true.
 */
namespace ClientSideTutorials.Scripts.Tutorial.Elements
{
    using System.Collections.Generic;
    using System.Linq;
    using Core.Shared.GameLogic.GameObjects;
    using Shared.Core.Groups;
    using UnityEngine;

    public class TutorialWolfsKiller : MonoBehaviour
    {
        [SerializeField] private ObjectGroup FailGroup;
        [SerializeField] private List<string> eventsNames = new List<string>();

        private void OnTriggerEnter(Collider other)
        {
            var tmpItem = other.GetComponent<IGameObject>();
            // Colliders without an IGameObject component are ignored.
            if (tmpItem != null && tmpItem.GameObjectConfig.GetGroupConfig.Groups.Contains(this.FailGroup))
            {
                TutorialControlHandler.Instance.FailWave();
                foreach (var tmpEvent in this.eventsNames)
                {
                    TutorialEventsCtrl.SetEvent(tmpEvent, true);
                }
            }
        }
    }
}

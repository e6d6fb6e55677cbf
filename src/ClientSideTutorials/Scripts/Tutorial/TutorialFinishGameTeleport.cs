/*
 * Marks the tutorial's exit point, whose particle effect starts in Awake. A game object entering
 * the trigger either ends the tutorial if it is in the player group, or is deactivated and has its
 * health visual released.
 */
namespace ClientSideTutorials.Scripts.Tutorial
{
    using System.Linq;
    using Core.GameLogic.Aspects.HealthAspects;
    using Core.Metrica;
    using Core.Shared.GameLogic.GameObjects;
    using Shared.Core.Groups;
    using UnityEngine;

    public class TutorialFinishGameTeleport : MonoBehaviour
    {
        [SerializeField] private GameObject finishGameBlackPart;
        [SerializeField] private string successActionName;
        [SerializeField, Space] private string metricaKey;

        private void Awake()
        {
            this.gameObject.GetComponent<ParticleSystem>().Play();
        }

        private void OnTriggerEnter(Collider other)
        {
            var tmpCollItem = other.GetComponent<IGameObject>();
            if (tmpCollItem != null)
            {
                // Group membership alone decides whether the arriving object counts as the player.
                if (tmpCollItem.GameObjectConfig.GetGroupConfig.Groups.Contains(ObjectGroup.Player))
                {
                    this.FinishGame();
                }
                else
                {
                    tmpCollItem.gameObject.SetActive(false);
                    tmpCollItem.GetActiveAspect<IHealthVisualAspect>().Release();
                }
            }
        }

        /// <summary>
        /// Reports the metrica key, raises the success event, then activates finishGameBlackPart.
        /// </summary>
        private void FinishGame()
        {
            Metrica.ReportEventTutorial(this.metricaKey);
            TutorialEventsCtrl.SetEvent(this.successActionName, true);
            finishGameBlackPart.gameObject.SetActive(true);
        }
    }
}

/*
 * Moves an object away from its start position as its team's water count falls. Start subscribes
 * to the water controller's change event and records the start position. Each change sets a target
 * offset: maxDistance scaled by the fraction of base water the team has lost. Update then eases
 * toward that target. OnDestroy unsubscribes from the same controller.
 */
using Core.Shared.GameLogic.GameModes.WaterDefence;
using UnityEngine;

namespace Core.GameLogic.GameModes.WaterDefence
{
    public partial class WaterMovableIndicator : MonoBehaviour
    {
        private Vector3 destinationPosition;
        private Vector3 startPosition;
        [SerializeField]
        private Vector3 maxDistance;

        [SerializeField] private Team indicatorTeam;

        private bool isMoving;
        [SerializeField] private float waterSpeed = 2;

        public void Start()
        {
            var waterController = (Client.Game.Data.ModeData as Shared.GameLogic.GameModes.WaterDefenceMode).WaterTicksController;
            waterController.OnWaterCountChanged += OnWaterCountChanged;

            startPosition = transform.position;
        }

        void OnWaterCountChanged(WaterTicksController waterTicksController, bool showAnimation)
        {
            // Base 10 and count 4 give 1 - 0.4 = 0.6, so the target is 60% of maxDistance. Counts
            // at or above base clamp to the start position.
            destinationPosition = startPosition +
                                   Mathf.Clamp01(1f - (float) waterTicksController.TeamWaters[indicatorTeam].WaterCount/waterTicksController.BaseWaterCount)*maxDistance;
            isMoving = true;
        }

        void Update()
        {
            if (!isMoving)
                return;

            // Each frame covers a fixed fraction of the remaining gap, so the motion slows as it
            // nears the target.
            transform.position = Vector3.Lerp(transform.position, destinationPosition, waterSpeed*Time.deltaTime);

            if (transform.position.Equals(destinationPosition))
                isMoving = false;
        }

        public void OnDestroy()
        {
            var waterController = (Client.Game.Data.ModeData as Shared.GameLogic.GameModes.WaterDefenceMode).WaterTicksController;
            waterController.OnWaterCountChanged -= OnWaterCountChanged;
        }
    }
}

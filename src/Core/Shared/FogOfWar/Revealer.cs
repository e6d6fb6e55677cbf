/*
 * Wraps a scene object that the fog buffer casts vision from. Ranges are multiplied by the fog
 * controller's scale once, at construction, and UpdatePosition maps the object's world position
 * into fog-grid space, whose x and z the buffer floors to a cell.
 */
using UnityEngine;

namespace Core.Shared.FogOfWar
{
    public class Revealer
    {
        readonly GameObject revealerObject;
        public Revealer(float visionRange, Team team, float upVision, GameObject revealerObject, float visionRangeInsideBush, float visionRangeArounBush)
        {
            // Without a controller the constructor returns early, leaving the object reference
            // unset and every range at zero.
            if (FogOfWarManager.FogController == null)
            {
                Debug.LogError("Fog of war controller are null!!! Look on this sequence!!!");
                return;
            }
            this.revealerObject = revealerObject;
            ScaledVisionRange = visionRange * FogOfWarManager.FogController.FogScale;
            ScaledVisionRangeInsideBush = visionRangeInsideBush * FogOfWarManager.FogController.FogScale;
            ScaledVisionRangeAroundBush = visionRangeArounBush * FogOfWarManager.FogController.FogScale;
            Team = team;
            UpVision = upVision;
            UpdatePosition();
        }

        public Vector3 Position { get; private set; }
        public Vector3 ScaledPosition { get; private set; }
        public Team Team { get; set; }
        public float UpVision { get; set; }
        public float ScaledVisionRange { get; private set; }
        public float ScaledVisionRangeInsideBush { get; private set; }
        public float ScaledVisionRangeAroundBush { get; private set; }

        public void UpdatePosition()
        {
            // A null or destroyed object leaves the last positions in place.
            if (revealerObject)
            {
                Position = revealerObject.transform.position;
                // Example: position (10, 0, 20), scale 2 and offset (5, 0, 5) give (25, 0, 45).
                ScaledPosition = Position * FogOfWarManager.FogController.FogScale + FogOfWarManager.FogController.FogOffset;
            }
           
        }
    }
}

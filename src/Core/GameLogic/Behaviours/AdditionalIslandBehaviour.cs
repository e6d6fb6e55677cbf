/*
 * A trigger zone that applies its own camera constraint polygon while the local user's player
 * object is inside it. On entry it remembers the object and listens for its destruction. On exit
 * or destruction it forgets the object and restores the default polygon.
 */
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using Shared.Core.Groups;
using UnityEngine;

namespace Core.GameLogic.Behaviours
{
    public class AdditionalIslandBehaviour : MonoBehaviour
    {
        private NetworkObject userObject;

        [SerializeField]
        private string polygonId;

        [UsedImplicitly]
        private void OnTriggerEnter(Collider other)
        {
            var newUserObject = other.GetComponent<NetworkObject>();
            if (newUserObject != null)
            {
                // Only objects in the Player group that belong to the local user count; other
                // colliders are ignored.
                if (newUserObject.GetGroups.Contains(ObjectGroup.Player) && newUserObject.BelongsToUser)
                {
                    userObject = newUserObject;

                    userObject.OnDestroy += OnUserObjectDestroy;
                    CameraConstrain.Instance.SetActivePolygon(polygonId);
                }
            }
        }

        private void OnUserObjectDestroy(IGameObject gameObject)
        {
            userObject = null;
            CameraConstrain.Instance.SetDefaultPolygon();
        }

        [UsedImplicitly]
        private void OnTriggerExit(Collider other)
        {
            // Only the remembered object's exit resets the polygon; other colliders leaving do
            // nothing.
            if (userObject != null)
                if (other.gameObject == userObject.gameObject)
                    OnUserObjectDestroy(null);
        }
    }
}

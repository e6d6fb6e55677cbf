/*
 * Marks a scene object as a bush node carrying an occupancy flag that is hidden in the inspector.
 */
using UnityEngine;

namespace Core.GameLogic.AI
{
    public class BushNode : MonoBehaviour
    {
        [HideInInspector]
        public bool IsOccupied;
    }
}

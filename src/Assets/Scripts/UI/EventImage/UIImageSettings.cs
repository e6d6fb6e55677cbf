/*
 * Serializable tuning block edited in the Inspector: UIImageManager builds pools from it, and
 * UIEventImage copies it at the start of each flight.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Scripts.UI.EventImage
{
    [System.Serializable]
    public class UIImageSettings
    {
        [UsedImplicitly]
        public UIEventImage[] imagePrefabs;

        [Range(1, 50)] public float startRadiusOffset = 20;
        [Header("Moving parameters")] 
        public Vector2 offsetVectorCoefficient;
        [Range(0.04f, 1f)]
        public float spawnTimeOffset = 0.15f;
        public float minSpeed;
        public float maxSpeed;
        public float speedIncreaseStep;
        public float speedIncreaseCoefficient;
        [Range(0, 1f)]
        public float speedStartIncreasePercant = 0.2f;
        public bool isNeedToRotate = true;
    }
}

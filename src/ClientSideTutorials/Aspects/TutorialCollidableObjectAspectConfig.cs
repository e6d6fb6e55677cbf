/*
 * Asset settings for TutorialCollidableObjectAspect: collider shape and size, the trigger flag,
 * and optional Rigidbody settings.
 */
using System;
using Core.Shared.GameLogic.Aspects.CollidableObjects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    [Serializable]
    [CreateAssetMenu(fileName = "TutorialCollidableObjectAspectConfig", menuName = "Configs/AspectConfigs/CollidableConfigs/TutorialCollidableObjectAspectConfig")]

    public class TutorialCollidableObjectAspectConfig : AspectConfigBase<ICollidableObjectAspect, TutorialCollidableObjectAspect>
    {
        public CollidersTypes ColliderType;

        public bool IsTrigger;

        /// <summary>
        /// Center is used by the box, capsule and sphere colliders; Size only by the box.
        /// </summary>
        public Vector3 Center;
        public Vector3 Size = Vector3.one;

        /// <summary>
        /// Radius is also read for the sphere collider, not only the capsule.
        /// </summary>
        [Header("Capsule Collider properties")]
        public float Radius;
        public float Height;

        /// <summary>
        /// Read only when ColliderType is MeshCollider.
        /// </summary>
        [Header("Mesh Collider properties")]
        public Mesh MeshOfCollider;

        /// <summary>
        /// The fields below are read only when IsNeedUseRigidbody is true.
        /// </summary>
        [Header("Rigidbody properties")]
        public bool IsNeedUseRigidbody;
        public float Mass = 1;
        public bool UseGravity = true;
        /// <summary>
        /// true freezes rotation; false leaves the Rigidbody's own setting unchanged.
        /// </summary>
        public bool FreezeRotation = true;
    }
}

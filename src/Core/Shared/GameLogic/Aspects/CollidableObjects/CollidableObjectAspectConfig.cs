/*
 * Inspector asset that holds the shape, trigger, radius and Rigidbody settings which
 * CollidableObjectAspect reads when it builds the collider.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.CollidableObjects
{
    [System.Serializable]
    [CreateAssetMenu(
        fileName = "CollidableObjectAspect",
        menuName = "Configs/AspectConfigs/CollidableConfigs/CollidableObjectAspect"
    )]
    public class CollidableObjectAspectConfig : AspectConfigBase<ICollidableObjectAspect, CollidableObjectAspect>
    {
        public Vector3 Center;
        /// <summary>
        /// Box size only; the capsule and sphere shapes take their radius from the synced radius
        /// value.
        /// </summary>
        public Vector3 Size = Vector3.one;

        public CollidersTypes ColliderType;
        public bool IsTrigger;

        /// <summary>
        /// Radius is copied into RadiusData.BaseValue when the aspect starts; Height applies only
        /// to capsules.
        /// </summary>
        [Header("Capsule Collider properties")]
        public float Radius;
        public float Height;

        [Header("Mesh Collider properties")]
        public Mesh MeshOfCollider;

        /// <summary>
        /// Mass, UseGravity, IsKinematic and FreezeRotation are applied only when
        /// IsNeedUseRigidbody is true.
        /// </summary>
        [Header("Rigidbody properties")]
        public bool IsNeedUseRigidbody;
        public bool IsKinematic;

        public bool DefaultState = true;
        public float Mass = 1;
        public bool UseGravity = true;
        public bool FreezeRotation = true;

        /// <summary>
        /// Its BaseValue is overwritten with Radius at start, so any base set here is replaced.
        /// </summary>
        public ComplexFloatData RadiusData = new ComplexFloatData();
    }
}

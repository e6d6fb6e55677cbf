/*
 * Builds the physics body of a tutorial object from its config. StartAspect adds one collider of
 * the configured shape and sets its trigger flag. It then either adopts or adds a Rigidbody set up
 * from the config, or destroys the one this aspect holds. Release destroys only the collider; the
 * Rigidbody stays on the object.
 */
using System;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.CollidableObjects;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    public class TutorialCollidableObjectAspect : BaseAspect, ICollidableObjectAspect
    {
        public Collider Collider { get; private set; }

        private Rigidbody selfRigidbody;
        public Rigidbody Rigidbody => selfRigidbody;
        /// <summary>
        /// State and IsTrigger are never set here, so they read false.
        /// </summary>
        public bool State { get; private set; }
        public Action<bool> OnStateChanged { get; set; }

        public bool IsTrigger { get; private set; }

        private TutorialCollidableObjectAspectConfig Config =>
            GetConfig<TutorialCollidableObjectAspectConfig>();

        public override void StartAspect()
        {
            Collider = GenerateCollider();
            // The trigger flag comes from the config; the IsTrigger property is not updated.
            Collider.isTrigger = Config.IsTrigger;

            if (Config.IsNeedUseRigidbody)
            {
                var otherRB = gameObject.GetComponent<Rigidbody>();
                // On the first StartAspect selfRigidbody is null, so any Rigidbody already present
                // is logged. On a later call, the one this aspect added matches and is not logged.
                if (otherRB != null && otherRB != selfRigidbody)
                {
                    Debug.LogError("Кто-то добавил ригидбоди обьекту не через аспект! обьект: " + name);
                }

                // An existing Rigidbody is adopted even after the error is logged, so only one
                // body is used.
                selfRigidbody = otherRB;

                if (selfRigidbody == null)
                {
                    selfRigidbody = gameObject.AddComponent<Rigidbody>();
                }

                selfRigidbody.mass = Config.Mass;
                selfRigidbody.useGravity = Config.UseGravity;
                // Interpolate smooths the rendered motion between physics steps.
                selfRigidbody.interpolation = RigidbodyInterpolation.Interpolate;

                // FreezeRotation false leaves the adopted body's current flag as it was.
                if (Config.FreezeRotation)
                {
                    selfRigidbody.freezeRotation = true;
                }
            }
            else
            {
                // Only the Rigidbody this aspect holds is destroyed; a body added some other way
                // is left alone.
                if (selfRigidbody != null)
                {
                    Destroy(selfRigidbody);
                    selfRigidbody = null;
                }
            }
        }

        private Collider GenerateCollider()
        {
            switch (Config.ColliderType)
            {
                case CollidersTypes.BoxCollider:
                    var boxCollider = gameObject.AddComponent<BoxCollider>();
                    boxCollider.center = Config.Center;
                    boxCollider.size = Config.Size;
                    return boxCollider;

                case CollidersTypes.CapsuleCollider:
                    var capsuleCollider = gameObject.AddComponent<CapsuleCollider>();
                    capsuleCollider.center = Config.Center;
                    capsuleCollider.radius = Config.Radius;
                    capsuleCollider.height = Config.Height;
                    return capsuleCollider;
                case CollidersTypes.SphereCollider:
                    var sphereCollider = gameObject.AddComponent<SphereCollider>();
                    sphereCollider.center = Config.Center;
                    sphereCollider.radius = Config.Radius;
                    return sphereCollider;
                // A mesh collider uses only MeshOfCollider; Center and Size are ignored.
                case CollidersTypes.MeshCollider:
                    var meshCollider = gameObject.AddComponent<MeshCollider>();
                    meshCollider.sharedMesh = Config.MeshOfCollider;
                    return meshCollider;

                // An unlisted type logs an error and yields a null collider.
                default:
                    Debug.LogError($"Can't create collider for gameobject {Owner.gameObject.name}!");
                    return null;
            }
        }

        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame; the reference is cleared at once.
        /// </summary>
        public override void Release()
        {
            if (Collider != null)
            {
                Destroy(Collider);
                Collider = null;
            }
        }
    }
}

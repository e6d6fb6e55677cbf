/*
 * Pool factory for SkinnedMeshUnitAnimator objects. New instances are built from a
 * SkinnedMeshesSetPrefab, and reused ones only get a new pose.
 */
using Core.Shared.Factories;
using Core.Visual;
using Core.Visual.Animations;
using UnityEngine;


namespace Core.Factories
{
    public class SkinnedMeshUnitFactory : BaseObjectFactory<SkinnedMeshUnitAnimator, SkinnedMeshesSetPrefab>
    {
        public SkinnedMeshUnitFactory(GameObjectsCacheConfig settings) : base(settings)
        {
        }

        protected override SkinnedMeshUnitAnimator CreateNewObject(Vector3 position, Quaternion rotation, SkinnedMeshesSetPrefab prototype)
        {
            // Instantiated with a null parent; the animator is taken from the new set and then
            // placed.
            SkinnedMeshesSet skinnedMesh = prototype.InstantiateTo(null);
            SkinnedMeshUnitAnimator newObj = skinnedMesh.SkinnedMeshUnitAnimator;
            newObj.transform.position = position;
            newObj.transform.rotation = rotation;
            return newObj;
        }

        /// <summary>
        /// Reuse resets only position and rotation; the prototype is not used here.
        /// </summary>
        protected override void PrepareForReuse(SkinnedMeshUnitAnimator cachedObject, Vector3 position, Quaternion rotation, SkinnedMeshesSetPrefab prototype)
        {
            cachedObject.transform.position = position;
            cachedObject.transform.rotation = rotation;
        }


        /// <summary>
        /// Uses the prefab's Unity instance ID as the prototype key, so each prefab asset gets its
        /// own key.
        /// </summary>
        protected override int GetPrototypeId(SkinnedMeshesSetPrefab prototype)
        {
            return prototype.GetInstanceID();
        }
    }
}

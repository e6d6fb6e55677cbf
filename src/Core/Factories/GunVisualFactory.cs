/*
 * Caching factory for gun visuals, keyed by skin config. A new gun is instantiated from the skin's
 * mesh prefab, or built as an empty object when the config or its prefab is missing, and a
 * GunVisualObject is added if absent. Reused guns are only moved to the requested pose.
 */
using Core.GameLogic.Guns;
using Core.Shared.Factories;
using Core.Visual.Guns;
using UnityEngine;

namespace Core.Factories
{
    public class GunVisualFactory : BaseObjectFactory<GunVisualObject, GunSkinConfig>
    {
        public GunVisualFactory(GameObjectsCacheConfig settings) : base(settings) { }
        protected override GunVisualObject CreateNewObject(Vector3 position, Quaternion rotation, GunSkinConfig prototype)
        {
            GameObject gunInstance;
            if (prototype?.MeshPrefab != null)
                gunInstance = Object.Instantiate(prototype.MeshPrefab, position, rotation);
            else
            {
                // Fallback for a null skin or missing prefab: an empty named object placed at the
                // requested pose, which still gets a GunVisualObject below.
                gunInstance = new GameObject("EmptyGun");
                gunInstance.transform.position = position;
                gunInstance.transform.rotation = rotation;   
            }

            GunVisualObject visualObject = gunInstance.GetComponent<GunVisualObject>();
            if (visualObject == null)
                visualObject = gunInstance.AddComponent<GunVisualObject>();
            
            return visualObject;
        }

        protected override void PrepareForReuse(GunVisualObject cachedObject, Vector3 position, Quaternion rotation, GunSkinConfig prototype)
        {
            cachedObject.transform.position = position;
            cachedObject.transform.rotation = rotation;
        }

        protected override int GetPrototypeId(GunSkinConfig prototype)
        {
            // A null config maps to the base CacheId, so all null-skin requests share one cache
            // key.
            return prototype==null? CacheId: prototype.GetInstanceID();
        }
    }
}

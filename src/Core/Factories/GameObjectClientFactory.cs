/*
 * Adapts GameObject prototypes to the shared caching factory. New objects are instantiated and
 * returned as IVisualObject, reused ones are only moved, and cache entries are keyed by the
 * prototype's instance id.
 */
using Core.Shared.Factories;
using Core.Visual;
using UnityEngine;

namespace Core.Factories
{
    public class GameObjectClientFactory : BaseObjectFactory<IVisualObject, GameObject>
    {
        public GameObjectClientFactory(GameObjectsCacheConfig settings) : base(settings) { }

        protected override IVisualObject CreateNewObject(Vector3 position, Quaternion rotation, GameObject prototype)
        {
            GameObject inst = Object.Instantiate(prototype, position, rotation);
            
            IVisualObject visualObject = inst.GetComponent<IVisualObject>();

            if (visualObject == null)
            {
                // Prefabs without their own IVisualObject get a SimpleVisualGameObject, so every
                // new result has one before its visual hierarchy is built.
                visualObject = inst.AddComponent<SimpleVisualGameObject>();
            }
            VisualTransformHelper.AutoBuildVisualTransformsHierarchy(visualObject);
            return visualObject;
        }

        protected override void PrepareForReuse(IVisualObject cachedObject, Vector3 position, Quaternion rotation, GameObject prototype)
        {
            // Reuse resets only position and rotation; all other state is left as the previous
            // user set it.
            cachedObject.transform.position = position;
            cachedObject.transform.rotation = rotation;
        }

        protected override int GetPrototypeId(GameObject prototype)
        {
            return prototype.GetInstanceID();
        }
    }
}

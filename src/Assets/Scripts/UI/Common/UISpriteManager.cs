/*
 * Singleton registry of UISpriteCollection components. Its Initialize override indexes each
 * serialized collection by CollectionName and initializes it. GetSprite looks up the collection by
 * name before asking it for the sprite.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Patterns;

namespace Assets.Scripts.UI.Common
{
    public class UISpriteManager : SingletonGameObject<UISpriteManager>
    {
        [UnityEngine.SerializeField]
        private UISpriteCollection[] spriteCollections = new UISpriteCollection[0];

        private Dictionary<string, UISpriteCollection> spriteCollectionsTable = new Dictionary<string, UISpriteCollection>();

        protected override void Initialize()
        {
            // The base singleton setup runs before the collections are indexed.
            base.Initialize();
            for (int i = 0; i < spriteCollections.Length; i++)
            {
                UISpriteCollection collection = spriteCollections[i];
                // When collections share a name, the later one in the array wins the table slot,
                // though each one is still initialized.
                spriteCollectionsTable[collection.CollectionName] = collection;
                collection.Initialize();
            }
        }

        public UnityEngine.Sprite GetSprite(string collectionName, string spriteName)
        {
            if (!this.spriteCollectionsTable.ContainsKey(collectionName))
            {
                // Only a missing collection is logged; a missing sprite inside a found collection
                // returns null silently.
                UnityEngine.Debug.LogErrorFormat("Cant find collection with name '{0}'!", collectionName);
                return null;
            }
            UISpriteCollection spritesCollection = spriteCollectionsTable[collectionName];
            return spritesCollection.GetSprite(spriteName);
        }
    }
}

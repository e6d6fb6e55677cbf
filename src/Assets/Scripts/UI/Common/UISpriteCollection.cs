/*
 * A named group of sprites set in the inspector. Initialize must run before GetSprite, since it
 * copies the list into a lookup by sprite name; UISpriteManager does this when it registers the
 * collection.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    public class UISpriteCollection : MonoBehaviour
    {
        [SerializeField]
        private string collectionName;
        [SerializeField]
        private List<Sprite> sprites = new List<Sprite>();

        /// <summary>
        /// Filled only by Initialize, and empty before that.
        /// </summary>
        private Dictionary<string, Sprite> spritesTable = new Dictionary<string, Sprite>();

        public string CollectionName
        {
            get { return collectionName; }
        }

        public List<Sprite> Sprites
        {
            get { return sprites; }
        }

        public void Initialize()
        {
            for (int i = 0; i < sprites.Count; i++)
            {
                Sprite sprite = sprites[i];
                if (sprite == null)
                {
                    continue;
                }

                // Null entries are skipped. When two sprites share a name, the later one in the
                // list replaces the earlier.
                spritesTable[sprite.name] = sprite;
            }
        }

        private void CheckSpriteUniqueNames()
        {
            // Logs an error for each null entry and for each name seen before, citing both
            // indexes. The first index with a given name is the one stored here.
            Dictionary<string, int> spritesNames = new Dictionary<string, int>();
            for (int i = 0; i < sprites.Count; i++)
            {
                if (sprites[i] == null)
                {
                    Core.Debug.LogErrorUI(string.Format("Missed sprite, index '{0}' - check UISpriteManager!", i));
                    continue;
                }
                string spriteName = sprites[i].name;
                if (spritesNames.ContainsKey(spriteName))
                {
                    Core.Debug.LogErrorUI(string.Format(
                        "Error, sprite with name '{0}' already in collection '{1}'! Sprites at indexes - {2}, {3}.",
                        spriteName, CollectionName, i, spritesNames[spriteName]));
                    continue;
                }
                spritesNames.Add(spriteName, i);
            }
        }

        public Sprite GetSprite(string spriteName)
        {
            // Returns null both for unknown names and when Initialize has not run.
            if (!spritesTable.ContainsKey(spriteName))
            {
                return null;
            }
            return spritesTable[spriteName];
        }
    }
}

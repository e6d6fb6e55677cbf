/*
 * Frees sprite textures from memory during loading. UnloadUGUIAtlasesExcludeLoading gathers the
 * textures of the sprites on every Image that Unity has loaded. It drops those used under the
 * loading screen or the matchmaking panel and unloads the rest, a few per frame.
 * UnloadUnusedResources runs a garbage collection and then unloads unreferenced assets, letting a
 * frame pass between the steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.RensaNor.Loading
{
    public class ResourcesController
    {
        //#لتحسين سرعة فتح التطبيق
        public IEnumerator UnloadUGUIAtlasesExcludeLoading(GameObject loadingScreen, GameObject mathmakingPanelCanvas)
        {
            // FindAll returns a set, so an atlas shared by many Images appears once, and Images
            // without a sprite add one shared null entry.
            IEnumerable<Texture2D> allAtlasses = FindAll<Image, Texture2D>(GetAtlasTextureFromImage);
            HashSet<Texture2D> loadingAtlasses = GetAtlassesThatUsedInGameObject(loadingScreen);
            HashSet<Texture2D> mathmakingPanelAtlasses = GetAtlassesThatUsedInGameObject(mathmakingPanelCanvas);

            yield return null;

            int currentUnloaded = 0;
            foreach (Texture2D atlas in allAtlasses)
            {
                //Skip loadingAtlasses
                if (loadingAtlasses != null && loadingAtlasses.Contains(atlas)) { continue; }

                //Skip mathmakingPanelCanvas
                if (mathmakingPanelAtlasses != null && mathmakingPanelAtlasses.Contains(atlas)) { continue; }

                // The counter starts at 0, so a frame passes before the first unload and again
                // after every fifth one: with 12 atlases it yields before the 1st, 6th and 11th.
                if (currentUnloaded % 5 == 0)
                {
                    yield return null;
                }
                Resources.UnloadAsset(atlas);
                currentUnloaded++;
            }
        }

        private HashSet<Texture2D> GetAtlassesThatUsedInGameObject(GameObject loadingScreen)
        {
            // A null root gives null rather than an empty set, and the caller checks for null
            // before using it.
            if (loadingScreen == null) return null;
            

            var result = new HashSet<Texture2D>();
            // Without the includeInactive argument only active Images are searched, so atlases
            // used only by inactive children are not excluded from unloading.
            Image[] allLoadingImages = loadingScreen.GetComponentsInChildren<Image>();
            for (int i = 0; i < allLoadingImages.Length; i++)
            {
                Texture2D atlas = GetAtlasTextureFromImage(allLoadingImages[i]);
                result.Add(atlas);
            }

            return result;
        }

        public IEnumerator UnloadUnusedResources()
        {
            System.GC.Collect();
            yield return null;
            Resources.UnloadUnusedAssets();
            yield return null;
        }

        private IEnumerable<TUnloadable> FindAll<TContainer, TUnloadable>(System.Func<TContainer, TUnloadable> getUnloadableResource) where TContainer : MonoBehaviour where TUnloadable : UnityEngine.Object
        {
            var result = new HashSet<TUnloadable>();
            var resources = Resources.FindObjectsOfTypeAll<TContainer>();
            for (int i = 0; i < resources.Length; i++)
            {
                TUnloadable unloadable = getUnloadableResource.Invoke(resources[i]);

                result.Add(unloadable);
            }

            return result;
        }

        Texture2D GetAtlasTextureFromImage(Image image)
        {
            if (image.sprite != null)
            {
                return image.sprite.texture;
            }
            return null;
        }
    }
}

/*
 * Gives the object an area visual from a configured mesh and material. The renderer is left
 * disabled at the start. The mesh components are removed on start and on release, so a restarted
 * aspect builds fresh ones from the current config.
 */
using Core.GameLogic.GameObjects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Visual;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class BuildableTowersAreaVisualAspect : BaseVisualAspect
    {
        MeshFilter meshFilter;
        MeshRenderer meshRenderer;

        private BuildableTowersAreaVisualConfig Config
        {
            get { return GetConfig<BuildableTowersAreaVisualConfig>(); }
        }

        public override void StartAspect()
        {
            base.StartAspect();
            // Clearing first means the GetOrAddComponent calls below add new components instead of
            // reusing earlier ones.
            ClearMeshComponents();
            
            meshFilter = gameObject.GetOrAddComponent<MeshFilter>();
            
            meshFilter.mesh = Config.AreaMesh;
            
            meshRenderer = gameObject.GetOrAddComponent<MeshRenderer>();
            
            meshRenderer.sharedMaterial = Config.AreaMaterial;
            
            // Starts hidden; no code here turns the renderer on.
            meshRenderer.enabled = false;
        }

        public override void Release()
        {
            base.Release();
            ClearMeshComponents();
        }

        private void ClearMeshComponents()
        {
            if (meshRenderer != null)
            {
                // DestroyImmediate removes the component at once, unlike Destroy which waits for
                // the frame's end, so StartAspect's re-add sees no leftover.
                DestroyImmediate(meshRenderer);
            }
            if (meshFilter != null)
            {
                DestroyImmediate(meshFilter);
            }
        }
    }
}

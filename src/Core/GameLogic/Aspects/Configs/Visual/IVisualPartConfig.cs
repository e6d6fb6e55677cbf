/*
 * Config listing objects to show or hide and renderer names to hide, and adding its parts to a
 * mesh set.
 */
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs.Visual
{
    public interface IVisualPartConfig
    {
        GameObject[] PartsForShow { get; }

        GameObject[] PartsForHide { get; }

        string[] RenderPartsForHide { get; }

        void AddParts(Core.Visual.SkinnedMeshesSet toSet);
    }
}

/*
 * Releasable behaviour that hides or shows renderer parts by string id.
 */
using Core.GameLogic;
using Core.Shared.GameLogic.Behaviours;
using UnityEngine;

namespace Core.Visual
{
    public interface IRendererParts : IReleasable, IMonoBehaviour
    {
        void SetRenderPartVisibility(string partId, bool hide);
    }
}

/*
 * Base for UI components with overridable Start and OnDestroy hooks and a required
 * OnDestroyLocalPlayer handler.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Progress
{
    public abstract class UIPlayerRelatedMonoBehaviour : MonoBehaviour
    {
        protected virtual void Start()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected abstract void OnDestroyLocalPlayer();
    }
}

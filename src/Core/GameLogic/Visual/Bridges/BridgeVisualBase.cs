/*
 * Shared base for bridge visuals: it finds the NetworkObject for rootTransform and pulls the
 * capture and fog-of-war aspects that every derived bridge drives from. Derived classes call
 * TryInitialize in Start and must not use the aspects when it returns false.
 */
using Core.Shared.GameLogic.Aspects;
using JetBrains.Annotations;
using UnityEngine;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.GameObjects;

namespace Core.GameLogic.Visual.Bridges
{
    public class BridgeVisualBase : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned in the inspector; TryInitialize dereferences it directly.
        /// </summary>
        [SerializeField] protected Transform rootTransform;
        protected ICapturableAspect capturableAspect;
        protected IFogOfWarActorAspect fogOfWarActor;

        [UsedImplicitly]
        protected bool TryInitialize()
        {

            // GetComponentInParent also checks rootTransform's own GameObject before its parents.
            NetworkObject networkObject = rootTransform.GetComponentInParent<NetworkObject>() ?? rootTransform.GetComponent<NetworkObject>();

            // If no NetworkObject is found both aspects end up null and the checks below fail.
            capturableAspect = networkObject?.GetActiveAspect<ICapturableAspect>();
            fogOfWarActor = networkObject?.GetActiveAspect<IFogOfWarActorAspect>();

            // Each failure logs and returns false, leaving any aspect found so far assigned.
            if (capturableAspect == null)
            {
                Debug.LogError("Capturable aspect are null!!!");
                return false;
            }

            if (fogOfWarActor == null)
            {
                Debug.LogError("Fog of war actor are null!!!");
                return false;
            }

            return true;
        }
    }
}

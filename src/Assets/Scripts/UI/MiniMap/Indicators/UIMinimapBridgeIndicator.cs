/*
 * Component whose every-frame Update only writes an error message to the Unity console.
 */
using Core;
using JetBrains.Annotations;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.UI.MiniMap.Indicators
{
    
    public class UIMinimapBridgeIndicator : MonoBehaviour
    {
        [UsedImplicitly]
        private void Update()
        {
            Debug.LogError("REMOVEDD");
        }
    }
}

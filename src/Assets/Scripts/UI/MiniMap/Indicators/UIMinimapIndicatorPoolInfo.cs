/*
 * Inspector entry giving an indicator prefab and the capacity of the pool created for it.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.MiniMap.Indicators
{
    [Serializable]
    public class UIMinimapIndicatorPoolInfo
    {
        public UIMiniMapIndicator indicatorPrefab;
        public int poolCapacity;
    }
}

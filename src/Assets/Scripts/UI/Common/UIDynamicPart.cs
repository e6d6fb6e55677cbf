/*
 * Serializable settings block describing a prefab to place in a UI. It holds the prefab name, a
 * holder RectTransform, whether to reparent the prefab onto the holder, and whether to move it to
 * PrefabPosition. The properties are read-only views over the inspector fields.
 */
using System;

using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    [Serializable]
    public partial class UIDynamicPart
    {
        [SerializeField] private string prefabName;
        [SerializeField] private bool switchPrefabParentOnHolder;
        [SerializeField] private bool changePrefabPosition;
        [SerializeField] private RectTransform holder;

        public string PrefabName
        {
            get { return prefabName; }
        }

        public RectTransform Holder
        {
            get { return holder; }
        }

        public bool SwitchPrefabParentOnHolder
        {
            get { return switchPrefabParentOnHolder; }
        }

        public Vector3 PrefabPosition
        {
            get { return prefabPosition; }
        }

        public bool ChangePrefabPosition
        {
            get { return changePrefabPosition; }
        }
    }
}

/*
 * A serializable pairing of a GameObject with an ActivateOption.
 */
using System;
using UnityEngine;

namespace UI.UGUI
{
    [Serializable]
    public struct ActivateObject
    {
        [SerializeField]
        public ActivateOption ActivateOption;

        [SerializeField]
        public GameObject Object;
    }
}

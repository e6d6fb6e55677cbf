/*
 * Serializable pairing of a string id with a minimap UI GameObject.
 */
using System;
using UnityEngine;

namespace ClientMigration.Core.UI.MiniMap
{
    [Serializable]
    internal struct MinimapUIElement
    {
        public string Id;

        public GameObject Element;
    }
}

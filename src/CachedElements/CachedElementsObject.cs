/*
 * Keeps inspector-assigned references to scene game objects and to materials.
 */
using UnityEngine;

namespace CachedElements
{
    public class CachedElementsObject : MonoBehaviour
    {
        [SerializeField] 
        private GameObject[] linkedObjects;
        [SerializeField]
        private Material[] linkedMaterials;
    }
}

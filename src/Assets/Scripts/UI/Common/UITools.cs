/*
 * Extension methods that clone a prefab, attach the clone under a parent GameObject with local
 * position, rotation and scale reset, and return the clone. The generic overload clones a
 * component's GameObject and returns the matching component on the copy.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Common
{ 
    public static class UITools
    {
        public static GameObject AddChild(this GameObject parent, GameObject prefab)
        {
            GameObject go = Object.Instantiate(prefab);

            // With a null parent the clone is still returned, but it stays at the scene root with
            // its prefab transform.
            if (go != null && parent != null)
            {
                Transform t = go.transform;
                t.SetParent(parent.transform, false);
                t.localPosition = Vector3.zero;
                t.localRotation = Quaternion.identity;
                t.localScale = Vector3.one;
            }
            return go;
        }

        public static T AddChild<T>(this GameObject parent, T prefab) where T : MonoBehaviour
        {
            T go = Object.Instantiate(prefab);

            if (go != null && parent != null)
            {
                Transform t = go.transform;
                t.SetParent(parent.transform, false);
                t.localPosition = Vector3.zero;
                t.localRotation = Quaternion.identity;
                t.localScale = Vector3.one;
            }
            return go;
        }
    }
}

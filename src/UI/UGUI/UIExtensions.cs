/*
 * Extension helpers for UGUI hierarchies: walking and sorting direct children, counting and
 * indexing only the active ones, wiring click callbacks that receive their sender, destroying
 * children, placing RectTransform anchors, and changing active, enabled or interactable state only
 * when it differs. Enumerating a Transform visits only its direct children in sibling order, and
 * FindDeepChild is the one helper that recurses. UIHelper calls SetCommonAnchors after each
 * instantiation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI.UGUI
{
    public static class UIExtensions
    {
        public static List<Transform> GetChildList(this GameObject container)
        {
            var resultList = new List<Transform>(); // container.GetComponentsInChildren<Transform>() return all child components (include child of childs)
            // Enumerating a Transform yields its direct children in sibling order, so the list
            // holds one level only, including inactive children.
            foreach (Transform ui in container.transform)
            {
                if (ui != container.transform)
                    resultList.Add(ui);
            }
            return resultList;
        }

        /// <summary>
        ///     Sorts childs by it's name in string form
        /// </summary>
        public static void SortChilds(this GameObject container)
        {
            var resultList = container.GetChildList();
            // Ordinal comparison orders by character codes, so "Item10" sorts before "Item2"
            // because '1' is below '2', and case matters.
            resultList.Sort(
                new Comparison<Transform>(
                    (trans1, trans2) => String.CompareOrdinal(trans1.gameObject.name, trans2.gameObject.name)));
            // The list is a snapshot taken before any move, so assigning indexes 0, 1, 2 in sorted
            // order leaves the siblings in exactly that order.
            for (var i = 0; i < resultList.Count; i++)
            {
                resultList[i].SetSiblingIndex(i);
            }
        }

        public static void AddListener(this UnityEngine.UI.Button button, Action<UnityEngine.UI.Button> buttonAction)
        {
            // The lambda captures the button, so the callback learns which button was clicked;
            // each call adds one more listener, and none are removed here.
            button.onClick.AddListener(() => { buttonAction(button); });
        }

        public static void AddListener(this GameObject button, Action<GameObject> buttonAction)
        {
            // Expects a Button on this same GameObject; GetComponent does not search children.
            var _button = button.GetComponent<UnityEngine.UI.Button>();
            _button.onClick.AddListener(() => { buttonAction(button); });
        }

        public static void AddListener<T>(this T componentWithButton, Action<T> componentAction) where T : Component
        {
            // The Button is looked up on the component's GameObject, and the callback receives the
            // typed component rather than the button.
            var _button = componentWithButton.gameObject.GetComponent<UnityEngine.UI.Button>();
            _button.onClick.AddListener(() => { componentAction(componentWithButton); });
        }

        public static GameObject GetActiveChildGameObjectByIndex(this Transform transform, int index)
        {
            // Only children whose own activeSelf flag is set are counted. Example: with children A
            // active, B inactive and C active, index 0 gives A and index 1 gives C. An index that
            // is out of range or negative returns null.
            var counter = 0;
            foreach (Transform obj in transform)
            {
                if (obj && obj.gameObject)
                {
                    if (obj.gameObject.activeSelf)
                    {
                        if (counter == index)
                        {
                            return obj.gameObject;
                        }
                        else
                        {
                            counter++;
                        }
                    }
                }
            }
            return null;
        }

        public static int GetActiveChildElementIndex(this Transform transform, GameObject target)
        {
            // Inverse of GetActiveChildGameObjectByIndex: in the A, B, C example, C returns 1,
            // while B returns -1 because inactive children are never matched.
            var counter = 0;
            foreach (Transform obj in transform)
            {
                if (obj && obj.gameObject)
                {
                    if (obj.gameObject.activeSelf)
                    {
                        if (obj.gameObject == target)
                        {
                            return counter;
                        }
                        else
                        {
                            counter++;
                        }
                    }
                }
            }
            return -1;
        }

        public static int GetActiveChildsCount(this Transform transform)
        {
            var counter = 0;
            foreach (Transform obj in transform)
            {
                if (obj && obj.gameObject)
                {
                    // activeSelf is the child's own flag, so children still count while the parent
                    // itself is inactive.
                    if (obj.gameObject.activeSelf)
                    {
                        counter++;
                    }
                }
            }
            return counter;
        }

        public static void DestroyAllChilds(this GameObject parent)
        {
            // Object.Destroy is deferred until the end of the current frame, so the children stay
            // in the hierarchy during the loop and childCount is unchanged until then.
            foreach (Transform child in parent.transform)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        public static void DestroyAllChilds(this Transform parent)
        {
            foreach (Transform child in parent)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        public static void DestroyAllChilds(this GameObject parent, Func<GameObject, bool> noDestroyItemCondition)
        {
            foreach (Transform child in parent.transform)
            {
                // A true result from the predicate keeps that child; every other child is
                // destroyed at frame end.
                if (noDestroyItemCondition(child.gameObject))
                {
                    continue;
                }
                
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
        public static void SetStretchAnchors(this GameObject target)
        {
            var rectRransform = target.GetComponent<RectTransform>();
            // Objects without a RectTransform are left untouched.
            if (rectRransform == null)
                return;
            // Anchors at the parent's corners with zero offsets make the rect fill its parent
            // exactly.
            rectRransform.anchorMin = Vector2.zero;
            rectRransform.anchorMax = Vector2.one;
            rectRransform.pivot = new Vector2(0.5f, 0.5f);
            rectRransform.offsetMax = Vector2.zero;
            rectRransform.offsetMin = Vector2.zero;
        }

        public static void SetCenterAnchors(this GameObject target)
        {
            var rectRransform = target.GetComponent<RectTransform>();
            if (rectRransform == null)
                return;
            rectRransform.SetCenterAnchors();
        }

        public static void SetCenterAnchors(this RectTransform targetTransform)
        {
            targetTransform.SetAnchors(new Vector2(0.5f, 0.5f));
        }

        public static void SetLeftAnchors(this RectTransform targetTransform)
        {
            targetTransform.SetAnchors(new Vector2(0f, 0.5f));
        }

        public static void SetRightAnchors(this RectTransform targetTransform)
        {
            targetTransform.SetAnchors(new Vector2(1f, 0.5f));
        }

        /// <summary>
        /// Anchor min, anchor max and pivot all share one point; for example, (0, 0.5) pins the
        /// rect to the middle of the parent's left edge.
        /// </summary>
        private static void SetAnchors(this RectTransform targetTransform, Vector2 anchor)
        {
            targetTransform.anchorMin = anchor;
            targetTransform.anchorMax = anchor;
            targetTransform.pivot = anchor;
        }
        
        public static void SetCommonAnchors(this GameObject target)
        {
            // Only the local transform is reset, to zero position, no rotation and unit scale;
            // anchors are not changed.
            target.transform.localPosition = Vector3.zero;
            target.transform.localRotation = Quaternion.identity;
            target.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Just checks activeSelf before call SetActive
        /// </summary>
        /// <param name="uiObject"></param>
        /// <param name="enable"></param>
        public static void SetActiveSafe(this GameObject uiObject, bool enable)
        {
            // A null or destroyed object is skipped, and SetActive is called only when the
            // requested state differs from activeSelf.
            if (uiObject == null)
            {
                return;
            }
            
            if (enable == true && !uiObject.activeSelf)
            {
                uiObject.SetActive(true);
            }

            if (enable == false && uiObject.activeSelf)
            {
                uiObject.SetActive(false);
            }
        }

        public static void SetActiveSafe(this GameObject[] uiObjects, bool enable)
        {
            if (uiObjects == null || uiObjects.Length < 0)
            {
                return;
            }
            
            // Null elements are skipped by the single-object overload.
            foreach (var uiObject in uiObjects)
            {
                SetActiveSafe(uiObject, enable);
            }
        }
        
        /// <summary>
        /// Just checks enable before call UIBehaviour. Extended to avoid check on null
        /// </summary>
        /// <param name="behaviour"></param>
        /// <param name="enable"></param>
        public static void EnableSafe(this UnityEngine.Behaviour behaviour, bool enable)
        {
            if (behaviour == null)
            {
                return;
            }
            
            // Writes enabled only when the value would change, and ignores a null or destroyed
            // behaviour.
            if (enable == true && behaviour.enabled == false)
            {
                behaviour.enabled = true;
            }

            if (enable == false && behaviour.enabled == true)
            {
                behaviour.enabled = false;
            }
        }
        
        /// <summary>
        /// Just checks interactable before call UIBehaviour. Extended to avoid check on null
        /// </summary>
        /// <param name="selectable"></param>
        /// <param name="enable"></param>
        public static void InteractableSafe(this UnityEngine.UI.Selectable selectable, bool enable)
        {
            if (selectable == null)
            {
                return;
            }
            
            // Same pattern as EnableSafe, applied to interactable.
            if (enable == true && selectable.interactable == false)
            {
                selectable.interactable = true;
            }

            if (enable == false && selectable.interactable == true)
            {
                selectable.interactable = false;
            }
        }

        /// <summary>
        /// Triggers are reset by name in the order given; an empty list does nothing.
        /// </summary>
        public static void ResetTriggers(this Animator animator, params string[] triggers)
        {
            foreach (var item in triggers)
            {
                animator.ResetTrigger(item);
            }
        }
        
        /// <summary>
        /// Despite the parameter name, these are bool parameters, all set to the same value.
        /// </summary>
        public static void SetBoolParams(this Animator animator, bool value, params string[] triggers)
        {
            foreach (var item in triggers)
            {
                animator.SetBool(item, value);
            }
        }
        
        public static void SetImageOnCenter(this GameObject createdItem)
        {
            // GetComponentsInChildren includes the object itself but skips inactive children by
            // default; every image found, except those named "glow", keeps its sprite's aspect
            // ratio.
            var iconImage = createdItem?.GetComponentsInChildren<UnityEngine.UI.Image>();
            if (iconImage != null && iconImage.Length > 0)
            {
                foreach (var image in iconImage)
                {
                    if (image != null && image.name != "glow")
                        image.preserveAspect = true;
                }
            }
            
            // Transform.Find with a plain name looks only at direct children, so a deeper "glow"
            // is not recentred.
            var glow = createdItem?.transform?.Find("glow")?.GetComponent<RectTransform>();
            if (glow != null)
            {
                glow.anchoredPosition = Vector2.zero;
            }
        }
        
        public static UnityEngine.UI.Image GetSprite(this GameObject createdItem, string characterId = null)
        {
            // With no characterId, the search name defaults to "Sprite".
            var listItemSpriteId = characterId ?? "Sprite";
            var sprite = createdItem.transform.FindDeepChild(listItemSpriteId);

            // The root itself is checked only after no descendant matched, so a matching child
            // wins over a matching root.
            if (sprite == null && createdItem.name == listItemSpriteId)
            {
                sprite = createdItem.transform;
            }
            
            if (sprite != null)
            {
                // Returns null when the found transform has no Image.
                return sprite.GetComponent<UnityEngine.UI.Image>();
            }

            return null;
        }
        
        public static Transform FindDeepChild(this Transform aParent, string aName)
        {
            // Depth-first, pre-order: each child is tested and then searched fully before its next
            // sibling. Example: if Root has A (containing Sprite) and then B named Sprite, the
            // result is A/Sprite, not B. Inactive children are searched too.
            foreach(Transform child in aParent)
            {
                if(child.name == aName )
                    return child;
                var result = child.FindDeepChild(aName);
                if (result != null)
                    return result;
            }
            return null;
        }

        public static void CenterGlow(this GameObject gameObject)
        {
            // Same recentring as the end of SetImageOnCenter, without touching any images.
            var glow = gameObject.transform?.Find("glow")?.GetComponent<RectTransform>();
            if (glow != null)
            {
                glow.anchoredPosition = Vector2.zero;
            }
        }
    }
}

/*
 * Changes UI GameObjects when its step starts: visibility, interactivity, ScrollRect state and
 * scale tweening. Each target is either referenced directly or looked up by name. Name lookups go
 * through the static uiElements cache, which every instance shares. The cache is filled lazily
 * from GameObject.Find, and TutorialSystemCtrl.Awake resets it. The action can also instantiate
 * prefabs under named parents. If an element with the requested name is already cached, that
 * element is re-shown instead of a second copy being created.
 */
using UnityEngine;
using System.Collections.Generic;
using ClientSideTutorials.Scripts.Tutorial.Actions;
using UI.UGUI;

public partial class TutorialAction_UIElements : TutorialAction
{
    [System.Serializable]
    public struct UIElementAction
    {
        public GameObject element;
        public string elementName;
        public bool show;
        public bool hide;
        public bool activate;
        public bool deactivate;
        public bool tweenScaleStartAnimation;
        public bool tweenScaleStopAnimation;
        public bool activateScroll;
        public bool deactivateScroll;
        public bool resetScrollPosition;
    }
    /// <summary>
    /// Shared by every instance. Destroyed objects stay in the list, and lookups skip them through
    /// Unity's null comparison.
    /// </summary>
    public static List<GameObject> uiElements = new List<GameObject>();
    public UIElementAction[] uIElements;
    /// <summary>
    /// A prefab to add as a child of the UI element named toUIElement, under elementName, at offcet.
    /// </summary>
    [System.Serializable]
    public struct UIElementAddAction
    {
        public GameObject prefab;
        public string toUIElement;
        public string elementName;
        public Vector3 offcet;
    }
    public UIElementAddAction[] addActions;
    public override void StartAction()
    {
        if(uIElements != null)
        {
            foreach (var uiElement in uIElements)
            {
                // A direct reference wins; elementName is consulted only when element is
                // unassigned.
                GameObject element = uiElement.element;
                if (element == null)
                {
                    element = FindUIElemrnt(uiElement.elementName);
                }
                if (element == null)
                {
                    continue;
                }
                // Each group below is its own else-if chain: show/hide, activate/deactivate/reset,
                // scroll, and tween. Within a group the first flag wins, so show beats hide when
                // both are set.
                if (uiElement.show)
                {
                    ShowUIElement(element, true);
                }
                else if (uiElement.hide)
                {
                    ShowUIElement(element, false);
                }

                if (uiElement.activate)
                {
                    ActivateUIElement(element, true);
                }
                else if (uiElement.deactivate)
                {
                    ActivateUIElement(element, false);
                }
                else if (uiElement.resetScrollPosition)
                {
                    ResetScroll(element);
                }

                if (uiElement.activateScroll)
                {
                    ActivateScroll(element, true);
                }
                else if (uiElement.deactivateScroll)
                {
                    ActivateScroll(element, false);
                }

                if (uiElement.tweenScaleStartAnimation)
                {
                    TweenScaleAnimate(element, true);
                }
                else if (uiElement.tweenScaleStopAnimation)
                {
                    TweenScaleAnimate(element, false);
                }
            }
        }

        // An entry is skipped when it has no prefab.
        if (addActions != null)
        {
            foreach (var add in addActions)
            {
                if (add.prefab == null)
                    continue;
                // The parent is found the same way as the targets above: cache first, then a scene
                // search.
                var parentElement = FindUIElemrnt(add.toUIElement);
                if (parentElement == null)
                {
                    // A missing parent is logged, and that entry is skipped.
                    Debug.LogError("Can't find: " + add.toUIElement + " in: " + gameObject.name);
                }
                else
                {
                    // Only the cache is searched for elementName. A second run of this step
                    // therefore re-enables the earlier copy instead of stacking another one.
                    var newElement = UIElementWithName(add.elementName);
                    if (newElement != null)
                    {
                        ActivateUIElement(newElement, true);
                        ShowUIElement(newElement, true);
                    }
                    else
                    {

                        // The new child is renamed before it is cached, so later name lookups find
                        // it under elementName.
                        newElement = UIHelper.AddChild(parentElement, add.prefab);
                        newElement.name = add.elementName;
                        AddElement(newElement);
                        // The offset is a local position relative to the parent.
                        newElement.transform.localPosition = add.offcet;

                    }
                }
            }
        }
    }

    /// <summary>
    /// Exact, case-sensitive name match over the cache only; there is no scene search. Destroyed
    /// entries are skipped the way FindUIElemrnt does.
    /// </summary>
    private GameObject UIElementWithName(string name)
    {
        foreach (GameObject go in uiElements)
        {
            if (go != null && go.name.Equals(name))
            {
                return go;
            }
        }
        return null;
    }

    private void ActivateScroll(GameObject elementGO, bool activate)
    {
        // Without a ScrollRect on the object itself, nothing changes; children are not searched.
        var scroll = elementGO.GetComponent<UnityEngine.UI.ScrollRect>();
        if (scroll != null)
        {
            scroll.enabled = activate;
        }
    }

    private void ResetScroll(GameObject elementGO)
    {
        var scroll = elementGO.GetComponent<UnityEngine.UI.ScrollRect>();
        if (scroll != null)
        {
            scroll.enabled = true;
        }
    }

    /// <summary>
    /// This sets the GameObject's own active flag; activation of its children is left as it is.
    /// </summary>
    private void ShowUIElement(GameObject elementGO, bool show)
    {
        elementGO.SetActive(show);        
    }

    /// <summary>
    /// Dims through CanvasGroup alpha: 1 when active, 0.3 when inactive. The alpha is not changed
    /// in the Tutorial_Menu state. Handlers, buttons and draggables in the whole subtree are
    /// switched, inactive children included, because each search passes true.
    /// </summary>
    private void ActivateUIElement(GameObject elementGO, bool activate)
    {
        if (elementGO.GetComponent<CanvasGroup>() != null && GameState.activeState != GameState.State.Tutorial_Menu)
        {
            elementGO.GetComponent<CanvasGroup>().alpha = activate ? 1f : 0.3f;
        }

        var uiHandlers = elementGO.GetComponentsInChildren<UIHandler>(true);
        foreach (var handler in uiHandlers)
        {
            handler.enabled = activate;
        }

        var weaponHandlers = elementGO.GetComponentsInChildren<WeaponUIHandler>(true);
        foreach (var handler in weaponHandlers)
        {
            handler.TutorialState = activate;
        }

        var buttons = elementGO.GetComponentsInChildren<UnityEngine.UI.Button>(true);
        foreach (var button in buttons)
        {
            button.interactable = activate;
        }

        // Inactive DraggableButtons are included as well, so they do not keep their previous
        // enabled state.
        var dragableButtons = elementGO.GetComponentsInChildren<DraggableButton>(true);
        foreach (var dragable in dragableButtons)
        {
            dragable.enabled = activate;
        }
    }

    private void TweenScaleAnimate(GameObject elementGO, bool animate)
    {
        // Only the first ScaleTweenerReplace found is switched. This search leaves out inactive
        // objects, unlike the subtree searches in ActivateUIElement.
        var tweenerScale = elementGO.GetComponentInChildren<ScaleTweenerReplace>();
        if (tweenerScale != null)
        {
            tweenerScale.enabled = animate;
        }
    }


    /// <summary>
    /// Checks the cache first, then falls back to GameObject.Find, which returns only active
    /// objects.
    /// </summary>
    private GameObject FindUIElemrnt(string elementName)
    {
        foreach (var element in uiElements)
        {
            if (element == null)
                continue;
            if (element.name == elementName)
            {
                return element;
            }
        }
        GameObject elementNew = GameObject.Find(elementName);
        if (elementNew != null)
        {
            // Caching the result lets later lookups find this element even after it has been
            // hidden. For example, hiding an element by name and showing it again in a later step
            // works only because of this entry.
            TutorialAction_UIElements.uiElements.Add(elementNew);
        }
        else
        {
            Debug.Log("<<< ERROR: ------->>> can't find UIelement: " + elementName);
        }
        return elementNew;
    }

    /// <summary>
    /// Adds the element to the shared cache, ignoring null and anything already in the list.
    /// </summary>
    private void AddElement(GameObject element)
    {
        if(element == null)
        {
            return;
        }
        var index = TutorialAction_UIElements.uiElements.IndexOf(element);
        if(index >= 0)
        {
            return;
        }
        TutorialAction_UIElements.uiElements.Add(element);
    }
}

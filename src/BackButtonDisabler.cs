/*
 * Turns off the Button component on a ChestUIHandler found on this object or its children. Until
 * that works it retries every frame, and it skips a handler it has already blocked.
 */
using JetBrains.Annotations;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

public class BackButtonDisabler : MonoBehaviour
{
    bool disabled;
    
    [UsedImplicitly]
    void OnEnable()
    {
        disabled = TryBlockButton();
    }

    [UsedImplicitly]
    private void OnDisable()
    {
        disabled = false;
    }

    [UsedImplicitly]
    void Update()
    {
        if (!disabled)
        {
            disabled = TryBlockButton();
        }
    }

    /// <summary>
    /// Survives OnDisable, so after re-enabling, the same handler is never blocked again and Update
    /// keeps polling for a different one.
    /// </summary>
    ChestUIHandler previousHandler;
    bool TryBlockButton()
    {
        var chestHandler = GetComponentInChildren<ChestUIHandler>();
        if (chestHandler == null || chestHandler == previousHandler)
            return false;

        var button = chestHandler.gameObject.GetComponent<Button>();
        if (button == null)
            return false;

        button.enabled = false;
        previousHandler = chestHandler;

        return true;
    }
}

/*
 * Asks the player whether to start a tutorial, showing a level-based label from ShowWindow.
 * Confirming hides the window and runs the stored callback; declining hides it, marks the towers
 * reinforcements tutorial part finished and drops the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Core;
using Core.Helpers;
using SolleTia.BackEnd;
using UI;
using UI.UGUI;

public class StartCapturePointTutorialWindow : MonoBehaviour
{
    protected Action onConfirm;
    
    [SerializeField] [Header("Internal")] protected Text warningLabel;

    /// <summary>
    /// Executed over dialog confirm butto clicked event
    /// </summary>
    public void OnShowTutorialConfirm()
    {
        HideWindow();

        if (onConfirm == null)
        {
            return;
        }
        
        onConfirm();
    }

    /// <summary>
    /// Executed over dialog decline button clicked event
    /// </summary>
    public void OnShowTutorialDecline()
    {
        HideWindow();
        TutorialManager.FinishTutorialPart(TutorialType.TutorialInGameTowersReinforcements);
        onConfirm = null;
    }

    public void ShowWindow(Action action)
    {
        onConfirm = action;
        // The label uses the next level, so a player at level 4 sees 5.
        warningLabel.text = string.Format(Localization.Get("start_water_defence_tutorial_label"),
            PlayFabUserInfoCtrl.currentLevel + 1);
        gameObject.SetActive(true);
    }

    public void HideWindow()
    {
        gameObject.SetActive(false);
    }
}

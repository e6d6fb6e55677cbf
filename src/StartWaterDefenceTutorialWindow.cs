/*
 * Window managed through IManageableWindow that offers the water defence schematic tutorial. The
 * manager reads its id, moment, priority and stack limit from serialized fields and asks ShowState
 * whether to display it; ShowWindow fills the label and HideWindow reports back through
 * OnWindowClose. Confirming loads the tutorial scene, while declining marks that tutorial part
 * finished.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Core;
using static Core.Client;
using Core.Helpers;
using Core.ScenesLoading;
using SolleTia.BackEnd;
using UI;
using UI.UGUI;

public class StartWaterDefenceTutorialWindow : MonoBehaviour, IManageableWindow
{
#region IManageableWindow
    [Header("IManageableWindow settings")]
    [SerializeField] protected string windowId;
    [SerializeField] protected WindowShowMoment showMoment;
    [SerializeField] protected int windowPriority;
    [SerializeField] protected int maxWindowsStackSizeToShow;
    protected Action<IManageableWindow> onWindowClose;
#endregion

    [SerializeField] [Header("Internal")] protected Text warningLabel;

    /// <summary>
    /// Executed over dialog confirm butto clicked event
    /// </summary>
    public void OnShowWaterDefenceTutorialConfirm()
    {
        // Hidden first, so the close callback runs before the scene load is requested.
        HideWindow();
        
        ScenesManager.LoadScene(SceneType.TutorialWaterDefenceSchematic);
    }

    /// <summary>
    /// Executed over dialog decline button clicked event
    /// </summary>
    public void OnShowWaterDefenceTutorialDecline()
    {
        HideWindow();
        TutorialManager.FinishTutorialPart(TutorialType.TutorialGameModeWaterDefenseSchematic);
    }

    public string WindowId
    {
        get {return windowId; } 
    }

    public WindowShowMoment ShowMoment
    {
        get { return showMoment; } 
    }

    public int WindowPriority
    {
        get { return windowPriority; } 
    }

    public int MaxWindowsStackSizeToShow
    {
        get { return maxWindowsStackSizeToShow; } 
    }

    public Action<IManageableWindow> OnWindowClose
    {
        get { return onWindowClose; } 
        set { onWindowClose = value; } 
    }

    public WindowShowState ShowState
    {
        get 
        {
            // Shown only from level 11 on while the tutorial part is unpassed; at level 10 it
            // stays hidden.
            if ( (PlayFabUserInfoCtrl.currentLevel >= 11) && TutorialManager.IsTutorialPartNotPassed(TutorialType.TutorialGameModeWaterDefenseSchematic )) 
                { return WindowShowState.ShouldBeShown; }

            return WindowShowState.ShouldBeNotShown;
        } 
    }

    public void ShowWindow()
    {
        gameObject.SetActive(true);
        // Formatted with the next level, so level 11 shows 12.
        warningLabel.text = string.Format(Localization.Get("start_water_defence_tutorial_label"), PlayFabUserInfoCtrl.currentLevel + 1);
    }

    public void HideWindow()
    {
        gameObject.SetActive(false);

        // The close callback is optional; without one, hiding only deactivates the object.
        if (onWindowClose == null)
            { return; }

        onWindowClose(this);
    }
}

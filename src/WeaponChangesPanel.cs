/*
 * Window managed through IManageableWindow that lists guns which lost perks. ShowState asks to
 * show it while the static list of changed guns is non-empty; on enable it builds one weapon
 * button per entry, marks its lost perks and empties the list, so the window is not requested
 * again until new entries appear. HideWindow reports back through OnWindowClose.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Core;
using SolleTia.BackEnd.Inventory;
using UI;
using Shared.UnityHelpers;
using UI.UGUI;

public class WeaponChangesPanel : MonoBehaviour, IManageableWindow {
    #region IManageableWindow
        [Header("IManageableWindow settings")]
        [SerializeField] protected string windowId;
        [SerializeField] protected WindowShowMoment showMoment;
        [SerializeField] protected int windowPriority;
        [SerializeField] protected int maxWindowsStackSizeToShow;
    protected Action<IManageableWindow> onWindowClose;
    #endregion
    
    [SerializeField] [Header("Internal")] protected GameObject gunsGrid;


    protected void OnEnable() {
        UIExtensions.DestroyAllChilds(gunsGrid);
        // Old buttons are destroyed first, so re-enabling never shows duplicates.
        foreach(PlayFabInventoryGuns.ChangedGun changedGun in PlayFabInventoryGuns.gunLosingPerks) {
            GameObject unit = UIHelper.AddChild(gunsGrid, GameButtonPrefabs.WeaponIdToButton(changedGun.gun.GunId));
            unit.GetComponent<WeaponUIHandler>().Refresh();
            unit.GetComponent<WeaponUIHandler>().MarkPerksAsRemoved(changedGun.lostPerks);
        }
        // Cleared after the loop, since changing a list inside its own foreach would throw.
        PlayFabInventoryGuns.gunLosingPerks.Clear();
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
            if (PlayFabInventoryGuns.gunLosingPerks != null && PlayFabInventoryGuns.gunLosingPerks.Count > 0)
                { return WindowShowState.ShouldBeShown; }

            return WindowShowState.ShouldBeNotShown;  
        } 
    }

    public void ShowWindow()
    {
        gameObject.SetActive(true);
    }

    public void HideWindow()
    {
        gameObject.SetActive(false);

        if (onWindowClose == null)
            { return; }

        onWindowClose(this);
    }
}

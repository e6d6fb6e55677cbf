/*
 * A window that a manager can order and toggle. It reports an id, a show state, a show moment, a
 * priority and a maximum windows-stack size. It exposes ShowWindow and HideWindow and holds an
 * OnWindowClose callback that takes an IManageableWindow.
 */
using System;

namespace UI.UGUI
{
    public interface IManageableWindow
    {
        string WindowId { get; }

        WindowShowState ShowState { get; }

        WindowShowMoment ShowMoment { get; }

        int WindowPriority { get; }

        int MaxWindowsStackSizeToShow { get; }

        Action<IManageableWindow> OnWindowClose { get; set; }

        void ShowWindow();

        void HideWindow();
    }
}

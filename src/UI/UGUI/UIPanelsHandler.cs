/*
 * Tracks which handled panel is on top with one static stack: panels are pushed when registered
 * and popped when unregistered, and InLobby reads the top entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI.UGUI
{
    public static class UIPanelsHandler
    {
        private static Stack<HandledPanel> panels = new Stack<HandledPanel>();
        
        public static bool HasCurrentPanel => panels.Count > 0;
        /// <summary>
        /// Stack.Peek throws on an empty stack, so check HasCurrentPanel first.
        /// </summary>
        public static HandledPanel CurrentHandledPanel => panels.Peek();
        public static bool InLobby => HasCurrentPanel && (CurrentHandledPanel == HandledPanel.Lobby);

        public static void RegisterPanel(HandledPanel handledPanel, bool register)
        {
            if (register)
            {
                panels.Push(handledPanel);
            }
            else
            {
                if (panels.Count == 0)
                {
                    return;
                }

                // Only the top entry can be removed; unregistering a panel that is not on top is
                // ignored and leaves the stack unchanged.
                if (panels.Peek() == handledPanel)
                {
                    panels.Pop();
                }
            }
        }
        
        public static void ShowCurrentState()
        {
            if (HasCurrentPanel)
            {
                Debug.LogError(" Current panel:  " + CurrentHandledPanel);
            }
        }
    }
}

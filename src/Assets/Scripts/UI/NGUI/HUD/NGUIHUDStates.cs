/*
 * Declares an otherwise empty class that holds one static instance slot.
 */
using Core;

namespace Assets.Scripts.UI.NGUI.HUD
{
    public class NGUIHUDStates
    {
        public static NGUIHUDStates This;
    }
}

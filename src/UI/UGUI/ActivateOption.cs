/*
 * Whether to perform a single activate-or-deactivate action or both actions.
 */
namespace UI.UGUI
{
    public enum ActivateOption
    {
        OnlyActivateOrDeactivate = 0,
        BothActions = 1,
    }
}

/*
 * Whether targeting uses a raycast; 0 means without and 1 means with.
 */
namespace Core.Shared.TargetingSystem
{
    public enum TargetingRaycastType
    {
        WithoutRaycast = 0,
        WithRaycast    = 1,
    }
}

/*
 * Serializable, byte-backed kinds of dynamic fog area: one that blocks vision and one that is
 * always visible.
 */
namespace Core.Shared.FogOfWar
{
    [System.Serializable]
    public enum FogOfWarDynamicAreaType : byte
    {
        BlockVision,
        AlwaysVisible
    }
}

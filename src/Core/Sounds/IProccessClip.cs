namespace Core.Sounds
{
    /// <summary>
    /// Clip of a continuing process of a unit (moving, crafting and the like), played in a loop.
    /// </summary>
    public interface IProccessClip : IClip
    {
    }
}

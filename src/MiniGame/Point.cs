using System;

namespace MiniGame
{
    /// <summary>
    /// Left and right x coordinates of an object on the mini game's line.
    /// </summary>
    [Serializable]
    public struct Point
    {
        public float Left;
        public float Right;
    }
}

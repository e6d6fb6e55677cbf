// Stand-in for the Unity engine (UnityEngine.RectOffset): the padding of a layout group.
namespace UnityEngine
{
    /// <summary>
    /// Offsets of the four edges of a rectangle.
    /// </summary>
    [System.Serializable]
    public class RectOffset
    {
        public int left { get; set; }

        public int top { get; set; }

        public int bottom { get; set; }

        public int vertical
        {
            get { return top + bottom; }
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.Input, Touch, TouchPhase, KeyCode, LocationService): a device with nothing pressed, whose touch screen reports the fingers that it is given (TouchScreen, the stand-in's own class).
namespace UnityEngine
{
    /// <summary>Phases of a finger touch.</summary>
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    /// <summary>Keys, with the engine's values.</summary>
    public enum KeyCode
    {
        None = 0,
        Plus = 43,
        Minus = 45,
        G = 103,
        H = 104,
        J = 106,
        L = 108,
        KeypadMinus = 269,
        KeypadPlus = 270
    }

    /// <summary>One finger on the screen.</summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>The device's location service; it never starts running here.</summary>
    public class LocationService
    {
        public void Start()
        {
        }
    }

    /// <summary>
    /// The device's touch screen (the stand-in's own class, not an engine API): the fingers on it now, as a test puts
    /// them there as a player's fingers would be; none at first.
    /// </summary>
    public static class TouchScreen
    {
        public static Touch[] Touches = new Touch[0];
    }

    /// <summary>The input device: no key or button is ever down and the mouse stays at zero; the touches are the touch
    /// screen's.</summary>
    public static class Input
    {
        public static bool simulateMouseWithTouches = true;

        public static Vector3 mousePosition => Vector3.zero;
        public static int touchCount => TouchScreen.Touches.Length;
        public static Touch[] touches => (Touch[])TouchScreen.Touches.Clone();
        public static LocationService location { get; } = new LocationService();

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= TouchScreen.Touches.Length)
            {
                throw new System.ArgumentException("Index out of bounds.");
            }
            return TouchScreen.Touches[index];
        }

        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static bool GetButtonDown(string buttonName) => false;
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;

        public static void ResetInputAxes()
        {
        }
    }
}

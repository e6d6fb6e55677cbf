// Stand-in for the Unity engine (UnityEngine.Input, Touch, TouchPhase, KeyCode, LocationService): a device with nothing pressed and no touches.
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

    /// <summary>The input device: no key, button or touch is ever down; the mouse stays at zero.</summary>
    public static class Input
    {
        private static readonly Touch[] noTouches = new Touch[0];

        public static bool simulateMouseWithTouches = true;

        public static Vector3 mousePosition => Vector3.zero;
        public static int touchCount => 0;
        public static Touch[] touches => noTouches;
        public static LocationService location { get; } = new LocationService();

        public static Touch GetTouch(int index)
        {
            throw new System.ArgumentException("Index out of bounds.");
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

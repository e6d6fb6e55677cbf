// Stand-in for the Unity engine (immediate-mode GUI: GUI, GUILayout, GUIContent, GUIUtility): nothing is drawn and no button is ever pressed.
namespace UnityEngine
{
    /// <summary>A control's text and image.</summary>
    public class GUIContent
    {
        public string text;
    }

    /// <summary>A layout option such as a fixed height.</summary>
    public sealed class GUILayoutOption
    {
        internal readonly float height;

        internal GUILayoutOption(float height)
        {
            this.height = height;
        }
    }

    /// <summary>Immediate-mode controls; drawing is a no-op and buttons report not pressed.</summary>
    public static class GUI
    {
        public static Matrix4x4 matrix = Matrix4x4.identity;

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static bool RepeatButton(Rect position, GUIContent content) => false;

        public static void BeginGroup(Rect position)
        {
        }

        public static void EndGroup()
        {
        }
    }

    /// <summary>Auto-laid-out immediate-mode controls.</summary>
    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static GUILayoutOption Height(float height) => new GUILayoutOption(height);
    }

    /// <summary>Helpers of the immediate-mode GUI.</summary>
    public static class GUIUtility
    {
        /// <summary>Rotates GUI.matrix by the angle in degrees around the pivot, as the engine does.</summary>
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            var pivot = new Vector3(pivotPoint.x, pivotPoint.y, 0f);
            GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.Euler(0f, 0f, angle), Vector3.one)
                * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
        }
    }
}

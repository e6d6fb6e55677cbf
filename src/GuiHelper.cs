/*
 * Draws lines with immediate-mode GUI. It rotates the GUI matrix around the start point and draws
 * a horizontal rectangle as long as the segment, then rotates back. Colored lines share one cached
 * 1x1 texture that is rebuilt only when the color changes. Texture lines are either stretched
 * along the whole length or tiled at the texture's own size. Like any GUI drawing, these calls
 * belong in OnGUI.
 */
using UnityEngine;
using Assets.Scripts.UI.MiniMap.Indicators;

public static class GuiHelper
{
	/// <summary>
	/// One texture serves all colored lines, so alternating between two colors recreates and
	/// destroys it on every call.
	/// </summary>
	private static Texture2D _coloredLineTexture;
	private static Color _coloredLineColor;

	public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Color color)
	{
		DrawLine(lineStart, lineEnd, color, 1);
	}

	public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Color color, int thickness)
	{
		if (_coloredLineTexture == null || _coloredLineColor != color)
		{
			_coloredLineColor = color;
			if (_coloredLineTexture != null)
			{
				Object.Destroy(_coloredLineTexture);
			}
			_coloredLineTexture = new Texture2D(1, 1);
			_coloredLineTexture.SetPixel(0, 0, _coloredLineColor);
			_coloredLineTexture.wrapMode = TextureWrapMode.Repeat;
			_coloredLineTexture.Apply();
		}

		DrawLineStretched(lineStart, lineEnd, _coloredLineTexture, thickness);
	}

	public static void DrawLineStretched(Vector2 lineStart, Vector2 lineEnd, Texture2D texture, int thickness)
	{
		Vector2 relativeVector = lineEnd - lineStart;
		// Atan of y/x covers -90 to 90 degrees, and adding 180 for negative x reaches the left
		// half: (-1, 1) gives -45 + 180 = 135. A vertical segment gives ±90. A zero-length segment
		// computes 0/0, which is NaN.
		float angle = 180 / Mathf.PI * Mathf.Atan(relativeVector.y / relativeVector.x);
		if (relativeVector.x < 0)
		{
			angle += 180;
		}

		if (thickness < 1)
		{
			thickness = 1;
		}

		// thickness / 2 is integer division before Ceil, so 3 gives an offset of 1 and 4 gives 2.
		// The rectangle is shifted up by that offset to center it on the segment.
		int intThicknessOffset = (int) Mathf.Ceil(thickness / 2);

		// Rotating back by the opposite angle afterwards leaves later GUI calls unrotated.
		GUIUtility.RotateAroundPivot(angle, lineStart);
		GUI.DrawTexture(new Rect(lineStart.x, lineStart.y - intThicknessOffset, relativeVector.magnitude, thickness), texture);
		GUIUtility.RotateAroundPivot(-angle, lineStart);
	}

	// Draws texture non-stretched [on 1 coordinate];
	public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Texture2D texture)
	{
		DrawLine(lineStart, lineEnd, texture, 1);
	}

	/// <summary>
	/// Tiles the texture at its pixel size inside a group clipped to the line's rectangle, so the
	/// last tile is cut off. For example, a 100-pixel line with an 8-pixel-wide texture draws 13
	/// tiles across.
	/// </summary>
	public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Texture2D texture, int thickness)
	{
		Vector2 relativeVector = lineEnd - lineStart;
		float angle = 180 / Mathf.PI * Mathf.Atan(relativeVector.y / relativeVector.x);
		if (relativeVector.x < 0)
		{
			angle += 180;
		}

		if (thickness < 1)
		{
			thickness = 1;
		}

		int intThicknessOffset = (int) Mathf.Ceil(thickness / 2);

		Rect rect = new Rect(lineStart.x, lineStart.y - intThicknessOffset, Vector2.Distance(lineStart, lineEnd), thickness);

		GUIUtility.RotateAroundPivot(angle, lineStart);

		// Inside the group, tile coordinates are relative to the rectangle's corner.
		GUI.BeginGroup(rect);
		int rectWidth = Mathf.RoundToInt(rect.width);
		int rectHeight = Mathf.RoundToInt(rect.height);
		for (int yPos = 0; yPos < rectHeight; yPos += texture.height)
		{
			for (int xPos = 0; xPos < rectWidth; xPos += texture.width)
			{
				GUI.DrawTexture(new Rect(xPos, yPos, texture.width, texture.height), texture);
			}
		}
		GUI.EndGroup();

		GUIUtility.RotateAroundPivot(-angle, lineStart);
	}
}

/*
 * Replaces only the alpha of a UI Graphic's color. Color is a struct, so the modified copy must be
 * written back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Extensions
{
	public static class GraphicExtensions
	{
		public static void SetAlpha(this Graphic graphic, float alpha)
		{
			var color = graphic.color;
			color.a = alpha;
			graphic.color = color;
		}
	}
}

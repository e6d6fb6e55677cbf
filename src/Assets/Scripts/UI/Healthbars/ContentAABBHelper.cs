/*
 * Tests whether a UI element, moved to a given anchored position, overlaps the canvas rectangle.
 * The content's size is measured once in the constructor, optionally grown to cover every child
 * RectTransform. The canvas size is re-read on every test, so resizing is followed.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Healthbars
{
	public class ContentAABBHelper
	{
		private RectTransform canvas;
		private Bounds contentBounds;
		private Bounds canvasBounds;

		public ContentAABBHelper(RectTransform canvas, RectTransform content, bool includeChildrenBounds = false)
		{
			this.canvas = canvas;
			this.contentBounds = CalculateContentBounds(content, includeChildrenBounds);
			// The canvas bounds stay centered at the origin, so positions are tested against a
			// rectangle from minus half the size to plus half the size.
			this.canvasBounds = new Bounds(Vector3.zero, canvas.sizeDelta);
		}

		public bool TestAABB(Vector3 position)
		{
			// Only the center moves; the content size is fixed from construction. On a canvas 1920
			// wide (-960..960), content 100 wide at x 1000 spans 950..1050 and intersects, while
			// at x 1011 it does not.
			contentBounds.center = position;
			canvasBounds.size = canvas.sizeDelta;
			return canvasBounds.Intersects(contentBounds);
		}

		private Bounds CalculateContentBounds(RectTransform content, bool includeChildrenBounds)
		{
			var bounds = new Bounds(content.anchoredPosition, content.sizeDelta);

			if (!includeChildrenBounds)
				return bounds;

			// GetComponentsInChildren also returns content itself. Each child is measured by its
			// own anchoredPosition, which is relative to its own parent.
			var transforms = content.GetComponentsInChildren<RectTransform>();

			for (var i = 0; i < transforms.Length; ++i)
			{
				var childBounds = new Bounds(transforms[i].anchoredPosition, transforms[i].sizeDelta);
				bounds.Encapsulate(childBounds);
			}

			return bounds;
		}
	}
}

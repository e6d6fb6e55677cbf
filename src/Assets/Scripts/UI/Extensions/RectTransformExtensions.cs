/*
 * Parents a UI component under a RectTransform and resets its anchored position, size delta and
 * scale, then returns the same instance.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Extensions
{
	public static class RectTransformExtensions
	{
		public static T AddInChildren<T>(this RectTransform parent, T instance) where T : MonoBehaviour
		{
			// The cast throws if the transform is not a RectTransform. Passing false to SetParent
			// keeps local values instead of the world position.
			var transform = (RectTransform) instance.transform;
			transform.SetParent(parent.transform, false);
			transform.anchoredPosition = Vector3.zero;
			transform.sizeDelta = Vector3.zero;
			transform.localScale = Vector3.one;
			return instance;
		}
	}
}

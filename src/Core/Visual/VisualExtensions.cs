/*
 * Creates an empty GameObject named VisualRoot and returns the SimpleVisualGameObject component
 * added to it.
 */
using Core.Factories;

namespace Core.Visual
{
	using UnityEngine;

	public static class VisualExtensions
	{
		public const string DEFAULT_ROOT_VISUAL_NAME = "VisualRoot";
		
		public static IVisualObject GreateEmptyVisualTransform()
		{
			GameObject container = new GameObject(DEFAULT_ROOT_VISUAL_NAME);
			return container.AddComponent<SimpleVisualGameObject>();
		}

	}
}

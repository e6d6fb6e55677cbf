/*
 * Plain inspector data holder for a title, text, name and price.
 */
using UnityEngine;

namespace UI.UGUI
{
	public class DescriptionUnit : MonoBehaviour
	{
		public string Title;
		public string Text;
		public string Name;
		public float Price;
	}
}

/*
 * A "new item" badge whose glow sprite is moved out to the parent so that it draws behind the
 * item. The glow is destroyed along with the badge.
 */
using UnityEngine;

namespace UI.UGUI{
	public class NewItemUIHandler : MonoBehaviour {

		public Transform glowSprite;

		/// <summary>
		/// Destroys the first badge found under obj, including inactive children only if Unity's
		/// default includes them; a null obj is ignored.
		/// </summary>
		public static void ClearObject(GameObject obj)
		{
			if (obj == null)
			{
				return;
			}
			
			var newItem = obj.GetComponentInChildren<NewItemUIHandler>();
			if (newItem != null)
			{
				Destroy(newItem.gameObject);
			}
		}

		void Start(){
			if(glowSprite == null)
				glowSprite = transform.Find("glow-sprite");
			if(glowSprite == null)
				return;

			var transParent = transform.parent;

			// As the parent's first sibling, the glow draws beneath its siblings. Because it is no
			// longer a child, OnDestroy must remove it explicitly.
			glowSprite.SetParent(transParent);
			glowSprite.SetAsFirstSibling();

		}

		void OnDestroy(){
			if(glowSprite == null)
				return;

			GameObject.Destroy(glowSprite.gameObject);
		}
	}
}

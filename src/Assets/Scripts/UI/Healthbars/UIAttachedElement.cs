/*
 * Base class for UI elements that follow a world-space owner on a canvas. Initialize stores the
 * owner and a CanvasPositioningHelper and places the element at once. LateUpdate then repositions
 * it every frame. Update calls Release when the owner is gone, and by default Release destroys
 * this component only.
 */
using Assets.Scripts.UI.Common;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Scripts.UI.Healthbars
{
	public class UIAttachedElement : MonoBehaviour
	{
		private RectTransform elementTransform;

		private Transform ownerObject;
		private CanvasPositioningHelper positioningHelper;

	    protected Vector3 AnchoredPosition
	    {
            get
	        {
	            return elementTransform.anchoredPosition;
	        }
	    }

		/// <summary>
		/// Call this before the first Update; until the owner is stored, Update sees null and calls
		/// Release.
		/// </summary>
		public virtual void Initialize(Canvas canvas, Transform owner, int skipFrameCount = 0)
		{
			this.elementTransform = (RectTransform)this.transform;
			this.ownerObject = owner;
			this.positioningHelper = new CanvasPositioningHelper(canvas, ownerObject.position, skipFrameCount);
			this.UpdateAttachPosition();
		}

		[UsedImplicitly]
		protected virtual void Update()
		{
			if (ownerObject == null)
				Release();
		}

		protected virtual void Release()
		{
			Destroy(this);
		}

		[UsedImplicitly]
		protected virtual void LateUpdate()
		{
			UpdateAttachPosition();
		}

		protected void UpdateAttachPosition()
		{
			// Unity's null check also catches a destroyed owner, so its position is never read
			// after it is gone.
			if (ownerObject != null)
				elementTransform.anchoredPosition = this.positioningHelper.GetCanvasAnchorPosition(ownerObject.position);
		}
	}
}

/*
 * Toggles a button between active and inactive looks, either by swapping two child sprites or by
 * tweening the scale. Awake reapplies the serialized value so the visuals match it from the start.
 */
using UnityEngine;

namespace UI.UGUI{
	public class ButtonSelector : MonoBehaviour {

		[SerializeField]
		protected bool selectorValue;

		[SerializeField]
		protected bool swapSprites;
		[SerializeField]
		protected GameObject activeSprite;
		[SerializeField]
		protected GameObject deactiveSprite;

		[SerializeField]
		protected bool tweenScale;
		[SerializeField]
		protected float activeScale = 1.0f;
		[SerializeField]
		protected float deactiveScale = 0.7f;
		[SerializeField]
		protected float scaleDuration = 0.25f;

		public bool Active {
			get
			{
				return selectorValue;
			}
			set
			{
				// Each setter call reapplies the visuals, even when the value is unchanged; both
				// options can be on together.
				selectorValue = value;
				
				if(swapSprites){
					activeSprite.SetActive(value);
					deactiveSprite.SetActive(!value);
				}
				if(tweenScale){
					ScaleTweenerReplace.Begin(gameObject, scaleDuration, Vector3.one * (value ? activeScale : deactiveScale));
				}
			}
		}
		/// <summary>
		/// Shows or hides the whole button GameObject, independently of Active.
		/// </summary>
		public bool Show{
			get
            {
            	return gameObject.activeSelf;
            }
			set
			{
				gameObject.SetActive(value);
			}
		}

		void Awake()
		{
			Active = selectorValue;
		}
	}
}

/*
 * Makes pressing a slot element hide a set of objects: for each entry whose PressableObject has an
 * ISlotElement, an OnDown handler deactivates all of its HidableObjects.
 */
using Core.UI.SlotsElements;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
	public class TutorialConfigurePressableElementsAction : TutorialAction
	{
		[SerializeField] private HidableElement[] hidableElements;
		
		public override void StartAction()
		{
			foreach (var element in hidableElements)
			{
				var slotPressedElement = element.PressableObject.GetComponent<ISlotElement>();
				if (slotPressedElement != null)
				{
					// Each StartAction adds another handler; repeats only hide the same objects
					// again.
					slotPressedElement.OnDown += (s) =>
					{
						foreach (var hidableObj in element.HidableObjects)
						{
							hidableObj.SetActive(false);
						}
					};
				}
			}
		}

	}
	
	[System.Serializable]
	public class HidableElement
	{
		public GameObject[] HidableObjects;
		public GameObject PressableObject;
		
	}
}

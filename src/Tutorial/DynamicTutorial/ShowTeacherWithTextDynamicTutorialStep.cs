/*
 * Tutorial step that shows a teacher's cloud with localized text plus extra objects, and hides
 * them again. Raise and ShutDown get the teacher from the controller by teacherType and toggle it,
 * the listed objects and the first GetChildList element of each object found by name; ShutDown
 * also hides the transitive objects when canBeTransitive is set. TransitiveRaise shows only those
 * transitive objects and leaves the teacher hidden.
 */
using System.Linq;
using UnityEngine;
using UI.UGUI;

namespace Tutorial.DynamicTutorial
{
	public class ShowTeacherWithTextDynamicTutorialStep : DynamicTutorialStep
	{
		[Header("Teacher Info")]
		[SerializeField] private string localization;
		[SerializeField] protected TeacherType teacherType;

		[Header("SpeachType Element")]
		[SerializeField] private GameObject[] additinalObjects;
		[SerializeField] private string[] additinalObjectsNames;

		public override void Raise()
		{
			// IsActive is set before the teacher lookup, so it reads true even when no teacher is
			// found; DynamicTutorial checks it before showing an earlier step.
			IsActive = true;

			UITeacher teacher = DynamicTutorialsController.Instance?.GetTeacher(teacherType);

			if (teacher == null)
			{
				Debug.LogError("Teacher not finded!!!");

				return;
			}

			teacher.TeacherObject.gameObject.SetActive(true);
			teacher.TeacherCloudText.text = UI.UGUI.Localization.Get(localization, true);

			if (additinalObjects != null && additinalObjects.Length > 0)
			{
				foreach (var teacherAdditinalObject in additinalObjects)
				{
					teacherAdditinalObject.SetActive(true);
				}
			}
			if (additinalObjectsNames != null && additinalObjectsNames.Length > 0)
			{
				foreach (var teacherAdditinalObjectString in additinalObjectsNames)
				{
					// GameObject.Find returns only active objects, so a named object that is
					// inactive is skipped and its child is not toggled.
					var teacherAdditinalObject = GameObject.Find(teacherAdditinalObjectString);
					if (teacherAdditinalObject != null)
					{
						teacherAdditinalObject.GetChildList().First().gameObject.SetActive(true);
					}
				}
			}
		}

		public override void ShutDown()
		{
			IsActive = false;

			UITeacher teacher = DynamicTutorialsController.Instance?.GetTeacher(teacherType);
			if (teacher == null)
			{
				Debug.LogError("Teacher not finded!!!");

				return;
			}

			teacher.TeacherObject.gameObject.SetActive(false);

			if (additinalObjects != null && additinalObjects.Length > 0)
			{
				foreach (var teacherAdditinalObject in additinalObjects)
				{
					if (teacherAdditinalObject is null)
					{
						continue;
					}

					teacherAdditinalObject.SetActive(false);
				}
			}

			if (additinalObjectsNames != null && additinalObjectsNames.Length > 0)
			{
				foreach (var teacherAdditinalObjectString in additinalObjectsNames)
				{
					var teacherAdditinalObject = GameObject.Find(teacherAdditinalObjectString);
					if (teacherAdditinalObject != null)
					{
						teacherAdditinalObject.GetChildList().First().gameObject.SetActive(false);
					}
				}
			}

			// Transitive objects are hidden only for transitive steps, matching TransitiveRaise,
			// which shows them only in that case.
			if (canBeTransitive == false)
			{
				return;
			}

			if (transitiveAdditinalObjects != null && transitiveAdditinalObjects.Length > 0)
			{
				foreach (var transitiveAdditinalObject in transitiveAdditinalObjects)
				{
					transitiveAdditinalObject.SetActive(false);
				}
			}
			if (transitiveAdditinalObjectsNames != null && transitiveAdditinalObjectsNames.Length > 0)
			{
				foreach (var transitiveAdditinalObjectName in transitiveAdditinalObjectsNames)
				{
					var transitiveAdditinalObject = GameObject.Find(transitiveAdditinalObjectName);
					if (transitiveAdditinalObject != null)
					{
						transitiveAdditinalObject.GetChildList().First().gameObject.SetActive(false);
					}
				}
			}
		}

		/// <summary>
		/// Called by DynamicTutorial when an earlier step is requested but may not fully speak
		/// again; IsActive and the teacher stay untouched.
		/// </summary>
		public override void TransitiveRaise()
		{
			if (canBeTransitive == false)
			{
				return;
			}

			if (transitiveAdditinalObjects != null && transitiveAdditinalObjects.Length > 0)
			{
				foreach (var transitiveAdditinalObject in transitiveAdditinalObjects)
				{
					transitiveAdditinalObject.SetActive(true);
				}
			}
			if (transitiveAdditinalObjectsNames != null && transitiveAdditinalObjectsNames.Length > 0)
			{
				foreach (var transitiveAdditinalObjectName in transitiveAdditinalObjectsNames)
				{
					var transitiveAdditinalObject = GameObject.Find(transitiveAdditinalObjectName);
					if (transitiveAdditinalObject != null)
					{
						transitiveAdditinalObject.GetChildList().First().gameObject.SetActive(true);
					}
				}
			}
		}
	}
}

using UnityEngine;
using UnityEngine.UI;
using UI.UGUI;

namespace Tutorial.DynamicTutorial
{
	/// <summary>
	/// Show teacher cloud text for user with buton OK!!! calling events which must happend for next step raise
	/// </summary>
	public class ShowTeacherWithButtonDynamicTutorialStep : ShowTeacherWithTextDynamicTutorialStep
	{
		[SerializeField] private Button[] additiveButtons;
		[SerializeField] private TutorialOkButtonLogic[] okLogics;

		public override void Raise()
		{
			base.Raise();

			UITeacher teacher = DynamicTutorialsController.Instance?.GetTeacher(teacherType);
			if (teacher?.TeacherOkButton != null)
			{
				teacher.TeacherOkButton.gameObject.SetActive(true);
				// The shared OK button is cleared first so handlers of an earlier step never fire;
				// additive buttons are not cleared, so each raise adds handlers again.
				teacher.TeacherOkButton.onClick.RemoveAllListeners();
				foreach (var okLogic in okLogics)
				{
					teacher.TeacherOkButton.onClick.AddListener(delegate { okLogic.Execute(); });
				}
			}
			foreach (var button in additiveButtons)
			{
				foreach (var okLogic in okLogics)
				{
					button.onClick.AddListener(delegate { okLogic.Execute(); });
				}
			}
		}
	}
}

/*
 * Inspector-set teacher entry: object to toggle, cloud text and OK button, selected by
 * TeacherType.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SolleTia.BackEnd;

namespace Tutorial.DynamicTutorial
{
	[Serializable]
	public class UITeacher
	{
		public string Name;
		public TeacherType TeacherType;
		public GameObject TeacherObject;

		public Text TeacherCloudText;
		public Button TeacherOkButton;
	}
}

/*
 * Holds the scene's tutorials and teacher UI entries and exposes the last awakened controller
 * through Instance. Every tutorial reloads its state on Awake and whenever PlayFab read-only or
 * private user data updates. RaiseSuitableTutorial picks the first eligible tutorial in list
 * order, hides every step of every tutorial, then raises the chosen first step; lookups by type
 * take the first match.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Tutorial.DynamicTutorial
{
	public class DynamicTutorialsController : MonoBehaviour
	{
		public static DynamicTutorialsController Instance;

		/// <summary>
		/// Invoked at the start of RaiseSuitableTutorial, before any tutorial is chosen or stopped.
		/// </summary>
		public Action OnRaiseSuitableTutorial;
		
		[SerializeField] private List<DynamicTutorial> tutorials = new List<DynamicTutorial>();

		[SerializeField]
		[Header("UI elements")]
		private UITeacher[] teachers;
		
		private void Awake()
		{
			Instance = this;

			SolleTia.BackEnd.PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnUpdateUserData;
			SolleTia.BackEnd.PlayFabUserInfoCtrl.onUpdatePrivateData += OnUpdateUserData;
			OnUpdateUserData();
		}

		private void OnUpdateUserData()
		{
			foreach (DynamicTutorial tutorial in tutorials)
			{
				tutorial.Load();
			}
		}

		public void RaiseSuitableTutorial()
		{
			if (OnRaiseSuitableTutorial != null)
			{
				OnRaiseSuitableTutorial();
			}

			DynamicTutorial suitableTutorial = null;
			foreach (DynamicTutorial tutorial in tutorials)
			{
				// Eligible means in level and match range, unfinished, able to start at its first
				// step and not reserved for custom raising; list order sets priority.
				if (tutorial.IsOverrideAnotherTutorials() && tutorial.IsAbleRaiseFirstStep && tutorial.CustomRaise == false)
				{
					suitableTutorial = tutorial;
					break;
				}
			}

			// All steps are hidden even when nothing is chosen, so a call with no eligible
			// tutorial still closes any open step.
			foreach(var tutorial in tutorials)
			{
				tutorial.StopAllSteps();
			}

			if (suitableTutorial != null)
			{
				suitableTutorial.RaiseFirstStep();
			}
		}

		public void StopAllTutorials()
		{
			foreach (DynamicTutorial tutorial in tutorials)
			{
				tutorial.StopAllSteps();
			}
		}

		/// <summary>
		/// Clears Instance and unsubscribes so the static events stop calling this destroyed
		/// controller.
		/// </summary>
		private void OnDestroy()
		{
			Instance = null;

			SolleTia.BackEnd.PlayFabUserInfoCtrl.onUpdateReadOnlyData -= OnUpdateUserData;
			SolleTia.BackEnd.PlayFabUserInfoCtrl.onUpdatePrivateData -= OnUpdateUserData;
		}

		public DynamicTutorial GetTutorialByType(DynamicTutorialType tutorialType)
		{
			foreach(var tutorial in tutorials)
			{
				if(tutorial.TutorialType == tutorialType)
				{
					return tutorial;
				}
			}

			return null;
		}

		/// <summary>
		/// Raises only when the tutorial passes IsOverrideAnotherTutorials; other tutorials' steps
		/// are hidden first and RaiseStep decides what shows. Exceptions are logged with type and
		/// step.
		/// </summary>
		public void RaiseSpecificTutorialStep(DynamicTutorialType tutorialType, DynamicTutorialStepType stepId)
		{
			try
			{
				DynamicTutorial foundedTutorial = null;
				foreach (var tutorial in tutorials)
				{
					if (tutorial.TutorialType == tutorialType)
					{
						foundedTutorial = tutorial;
						break;
					}
				}

				if (foundedTutorial != null && foundedTutorial.IsOverrideAnotherTutorials())
				{
					foreach (var tutorial in tutorials)
					{
						if (tutorial.TutorialType != tutorialType)
						{
							tutorial.StopAllSteps();
						}
					}

					foundedTutorial.RaiseStep(stepId);
				}
			}
			catch (Exception e)
			{
				Debug.LogError($"Error while raise event type = {tutorialType}, step = {stepId}");
			}
		}

		public void StopSpecificTutorialEvent(DynamicTutorialType tutorialType, DynamicTutorialStepType stepId)
		{

			try
			{
				DynamicTutorial foundedTutorial = null;
				foreach (var tutorial in tutorials)
				{
					if (tutorial.TutorialType == tutorialType)
					{
						foundedTutorial = tutorial;
						break;
					}
				}

				if (foundedTutorial != null)
				{
					foundedTutorial.StopSpecificStep(stepId);
				}
			}
			catch (Exception e)
			{
				Debug.LogError($"Error while raise event type = {tutorialType}, step = {stepId}");
			}
		}

		public void FinishTutorial(DynamicTutorialType tutorialType)
		{
			foreach (var tutorial in tutorials)
			{
				if(tutorial.TutorialType == tutorialType)
				{
					tutorial.FinishTutorial();

					break;
				}
			}
		}

		/// <summary>
		/// Replaces a tutorial of the same type, hiding its steps, then loads the newcomer's state;
		/// removing inside foreach works because the loop breaks immediately.
		/// </summary>
		public void AddDynamicTutorial(DynamicTutorial tutor)
		{
			foreach(var tutorial in tutorials)
			{
				if(tutorial.TutorialType == tutor.TutorialType)
				{
					tutorial.StopAllSteps();
					tutorials.Remove(tutorial);
					break;
				}
			}

			tutorials.Add(tutor);

			tutor.Load();
		}

		public void RemoveDynamicTutorial(DynamicTutorial tutor)
		{
			if (tutorials.Contains(tutor))
			{
				tutorials.Remove(tutor);
			}
		}

		/// <summary>
		/// Returns the teacher of the given type, falling back to the first teacher; null only for
		/// an empty array.
		/// </summary>
		public UITeacher GetTeacher(TeacherType teacherType)
		{
			if (teachers.Length == 0)
			{
				return null;
			}
			
			foreach (var teacher in teachers)
			{
				if (teacher.TeacherType == teacherType)
				{
					return teacher;
				}
			}

			return teachers[0];
		}
	}
}

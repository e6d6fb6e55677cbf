/*
 * A tutorial action that, when started, writes each configured name and boolean pair to
 * TutorialEventsCtrl in list order. An empty list does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using ClientSideTutorials.Scripts.Tutorial;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialSetEventsValuesAction : TutorialAction
    {
        [SerializeField]
        public List<EventWithValue> Events = new List<EventWithValue> ();

        public override void StartAction ()
        {
            foreach (EventWithValue @event in Events) {
                TutorialEventsCtrl.SetEvent (@event.EventName, @event.EventValue);
            }
        }
    }

    [Serializable]
    public class EventWithValue
    {
        /// <summary>
        /// Key passed to TutorialEventsCtrl.SetEvent together with EventValue.
        /// </summary>
        public string EventName;
        public bool EventValue;
    }
}

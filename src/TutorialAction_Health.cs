/*
 * Tutorial step with per-object health entries, each naming an object with immortal and set-value
 * settings. StartAction passes every entry in order to ActivateGameObject, which only logs an
 * error.
 */
using UnityEngine;
using ClientSideTutorials.Scripts.Tutorial.Actions;

public class TutorialAction_Health : TutorialAction
{
    [System.Serializable]
    public struct HealthActions
    {
        public string gameObjectName;
        public bool immortal;
        public bool setValue;
        public float value;
    }

    public HealthActions[] objects;

    public override void StartAction()
    {
        foreach (HealthActions go in objects)
            ActivateGameObject(go);
    }

    public void ActivateGameObject(HealthActions action)
    {
		Debug.LogError("REMOVED");
    }
}

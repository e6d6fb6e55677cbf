/*
 * Tutorial step that activates or deactivates listed scene objects, each given by reference or by
 * name. A name is looked up first in a static cache and then with GameObject.Find, and found
 * objects are cached. This matters because GameObject.Find returns only active objects, so an
 * object deactivated here could not be found by name again.
 */
using System.Collections.Generic;
using ClientSideTutorials.Scripts.Tutorial.Actions;
using UnityEngine;

public class TutorialAction_GameObjects : TutorialAction
{
    [System.Serializable]
    public struct GameObjectActions
    {
        public GameObject targetGameObject;
        public string gameObjectName;
        public bool activate;
        public bool deactivate;
    }

    public GameObjectActions[] objects;

    /// <summary>
    /// Static and shared by every instance, so an object found in one step can be reactivated by
    /// another. Nothing here clears it; destroyed entries remain and are skipped by the null check
    /// in FindInSaved.
    /// </summary>
    public static List<GameObject> savedObjects = new List<GameObject>();

    public override void StartAction()
    {
        foreach (GameObjectActions go in objects)
            ActivateGameObject(go);
    }

    public void ActivateGameObject(GameObjectActions action)
    {
        GameObject go = action.targetGameObject;
        if (go == null)
        {
            go = FindInSaved(action.gameObjectName);
            // Find runs only for a non-empty name the cache did not resolve. A miss logs and
            // aborts this entry only, while other entries still run.
            if (go == null && !string.IsNullOrEmpty(action.gameObjectName))
            {
                go = GameObject.Find(action.gameObjectName);
                if (go == null)
                {
                    Debug.LogError("can't find object: " + action.gameObjectName);
                    return;
                }
                savedObjects.Add(go);
            }
        }

        // activate wins when both flags are set.
        if (action.activate)
            go.SetActive(true);
        else if (action.deactivate)
            go.SetActive(false);
    }

    /// <summary>
    /// Linear scan by exact name that returns the first live match, or null.
    /// </summary>
    GameObject FindInSaved(string goName)
    {
        foreach (GameObject go in savedObjects)
            if (go != null && go.name == goName)
                return go;
        return null;
    }
}

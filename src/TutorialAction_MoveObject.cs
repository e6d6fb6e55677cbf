/*
 * Tutorial step that places listed objects at targets by writing their world position directly.
 * This is a jump, not navigation or physics movement. Each entry takes its target from a transform
 * if one is set, otherwise from a fixed vector. It takes its object from a reference, otherwise
 * from a scene lookup by name.
 */
using System.Collections.Generic;
using ClientSideTutorials.Scripts.Tutorial.Actions;
using UnityEngine;
using UnityEngine.AI;

public partial class TutorialAction_MoveObject : TutorialAction
{
    /// <summary>
    /// One object to move: the object itself or its name, and the target transform or fixed position.
    /// </summary>
    [System.Serializable]
    public class MoveAction
    {
        public GameObject obj;
        public string objName;
        public Transform moveTo;
        public Vector3 moveToPos;
    }

    public List<MoveAction> objectsForMove;

    /// <summary>
    /// Guarantees a non-null list, so StartAction can iterate even when no entries are serialized.
    /// </summary>
    public TutorialAction_MoveObject()
    {
        objectsForMove = new List<MoveAction>();
    }

    public override void StartAction()
    {
        foreach (MoveAction moveAction in objectsForMove)
        {
            // Each entry has its own try block. A failing entry, such as a name that finds nothing
            // and leaves the object null, is logged and the loop moves on to the next entry.
            try 
            {
                Vector3 targetPos = moveAction.moveTo != null ? moveAction.moveTo.position : moveAction.moveToPos;
                GameObject obj = moveAction.obj != null ? moveAction.obj : FindObject(moveAction.objName);
                obj.transform.position = targetPos;
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex);
            }
        }
    }

    private GameObject FindObject(string objName)
    {
        // GameObject.Find sees only active objects, so an inactive object must be given by
        // reference instead of by name.
        GameObject obj = GameObject.Find(objName);
        if (obj == null)
            Debug.LogError("can't find Object for move: " + objName);
        return obj;
    }
}

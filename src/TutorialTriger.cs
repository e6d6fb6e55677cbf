/*
 * Turns physics enter and exit events, and optionally the object's screen position, into a named
 * tutorial event. When a matching player, a "Wolf"-tagged or a "Tower"-tagged collider enters, the
 * event is set true and actionsOnEnter run. When one leaves, the event is set false and
 * actionsOnLeave run. With detectCamera on, Update also sets the event every frame from whether
 * the object is near the centre of the main camera's view, without running actions. reactOnEnter
 * and reactOnLeave gate the two directions.
 */
using ClientSideTutorials.Scripts.Tutorial.Actions;
using Photon;
using UnityEngine;

public class TutorialTriger : MonoBehaviour 
{
    public string eventName;
    public string detectOnlyPlayerName;
    public bool detectPlayer = true;
    public bool detectOnlyLocalPlayer;
    public bool detectMonsters;
    public bool detectTowers;
    public bool detectCamera;
    /// <summary>
    /// This is a distance from the viewport centre, where the screen spans 0 to 1 on each axis. A
    /// viewport point of (0.6, 0.65) gives an offset of (0.1, 0.15) with magnitude of about 0.18,
    /// which lies inside 0.2.
    /// </summary>
    public float maxCameraRelativeDist = 0.2f;
    public TutorialAction[] actionsOnEnter;
    public TutorialAction[] actionsOnLeave;

    public bool reactOnEnter = true;
    public bool reactOnLeave = true;

    private void Update()
    {
        if (detectCamera)
        {
            var pos = Camera.main.WorldToViewportPoint(transform.position);
            pos.x -= 0.5f;
            pos.y -= 0.5f;
            // Depth is zeroed so that only the position on screen counts toward the distance.
            pos.z = 0.0f;
            if (pos.magnitude > maxCameraRelativeDist)
            {
                if (reactOnLeave)
                {
                    TutorialEventsCtrl.SetEvent(eventName, false);
                }
            }
            else
            {
                if (reactOnEnter)
                {
                    TutorialEventsCtrl.SetEvent(eventName, true);
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!reactOnEnter)
        {
            return;
        }
        // A collider has one tag, so at most one of these three branches fires for it.
        if (IsPlayer(other.gameObject))
        {
            TutorialEventsCtrl.SetEvent(eventName, true);
            OnActions(true);
        }
        
        if (detectMonsters && other.gameObject.tag == "Wolf")
        {
            TutorialEventsCtrl.SetEvent(eventName, true);
            OnActions(true);
        }
        if (detectTowers && other.gameObject.tag == "Tower")
        {
            TutorialEventsCtrl.SetEvent(eventName, true);
            OnActions(true);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (!reactOnLeave)
        {
            return;
        }
       
        if (IsPlayer(other.gameObject))
        {
            TutorialEventsCtrl.SetEvent(eventName, false);
            OnActions(false);
        }
        if (detectMonsters && other.gameObject.tag == "Wolf") 
        {
            TutorialEventsCtrl.SetEvent(eventName, false);
            OnActions(false);
        }
        if (detectTowers && other.gameObject.tag == "Tower")
        {
            TutorialEventsCtrl.SetEvent(eventName, false);
            OnActions(false);
        }       
    }

    private bool IsPlayer(GameObject obj)
    {
        // Only colliders tagged "Player" count, and only while detectPlayer is on.
        if (!detectPlayer || obj.tag != "Player")
        {
            return false;
        }
        // Setting a player name makes this return false for every player.
        if (!string.IsNullOrEmpty(detectOnlyPlayerName))
        {
            Debug.LogError("REMOVEDDD");
            return false;
        }
        Debug.LogError("REMOVEDDD");
        // Otherwise any player counts, unless detectOnlyLocalPlayer is set, which makes it false.
        return !detectOnlyLocalPlayer;
    }

    private void OnActions(bool value)
    {
        if (value)
        {
            // A null array is skipped; the actions run in array order.
            if(actionsOnEnter != null) 
            {
                foreach (var action in actionsOnEnter)
                {
                    action.StartAction();
                }
            }

        }
        else
        {
            if(actionsOnLeave != null) 
            {
                foreach (var action in actionsOnLeave)
                {
                    action.StartAction();
                }
            }
        }
    }
}

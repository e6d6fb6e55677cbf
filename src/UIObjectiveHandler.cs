/*
 * Tracks one objective's timing and event status without touching any UI. Each frame it re-checks
 * trueEvents and falseEvents against TutorialEventsCtrl and advances a text reveal count. After
 * FadeDestroy's delay it passes itself to NGUITutorialCtrl.RemoveObjective. Unlike the UGUI
 * handler, it has no image or label references.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;


public class UIObjectiveHandler : MonoBehaviour
{

    [HideInInspector]
    public string uniqueName;
    [HideInInspector]
    public List<string> trueEvents = new List<string>();
    [HideInInspector]
    public List<string> falseEvents = new List<string>();

    public float textShowSpeed = 50.0f;
    public Color notCompleteColor = Color.black;
    public Color completeColor = Color.green;

    private string text;
    private bool textShowing;
    private float textShowingStartTime;
    private bool autoDestroy;
    private float autoDestroyStartTime;
    private float autoDestroyTime;

    public void SetText(string text)
    {
        this.text = text;
        
        this.textShowing = true;
        // Uses game time, so a Time.timeScale of zero pauses the reveal.
        this.textShowingStartTime = Time.time;
    }

    public void FadeDestroy(float destroyTime)
    {
        this.autoDestroy = true;
        this.autoDestroyStartTime = Time.time;
        this.autoDestroyTime = destroyTime;
    }

    private void Start()
    {
        this.UpdateStatus();
    }

    private void Update()
    {
        this.UpdateStatus();
        this.UpdateTextShow();
        this.UpdateAutoDestroy();
    }

    protected void UpdateTextShow()
    {
        if (!this.textShowing)
        {
            return;
        }
        float dTime = Time.time - this.textShowingStartTime;
        // At 50 characters per second, a 100-character text reaches full length after 2 s, and
        // textShowing is then cleared.
        int textLength = Mathf.Clamp((int)(this.textShowSpeed * dTime), 0, text.Length);
        if (textLength >= text.Length)
        {
            this.textShowing = false;
        }
    }

    protected void UpdateAutoDestroy()
    {
        if (!this.autoDestroy)
        {
            return;
        }
        float dTime = Time.time - this.autoDestroyStartTime;
        // The object is removed once the delay has passed, with no fading in between.
        if (dTime >= this.autoDestroyTime)
        {
            UI.UGUI.NGUITutorialCtrl.RemoveObjective(this);
            return;
            }
    }

    protected void UpdateStatus()
    {
        // Starts true, so empty event lists leave it true; any failed check ends its loop early.
        bool complete = true;
        foreach (string trueEv in trueEvents)
        {
            if (!TutorialEventsCtrl.CheckEventStatus(trueEv, true))
            {
                complete = false;
                break;
            }
        }
        if (complete)
        {
            foreach (string falseEv in falseEvents)
            {
                if (!TutorialEventsCtrl.CheckEventStatus(falseEv, false))
                {
                    complete = false;
                    break;
                }
            }

        }
    }
}

/*
 * Forwards each touch to inspector-configured receivers by phase, calling a named method through
 * SendMessage with a TouchData holding the finger id and screen position. Ended and Canceled both
 * count as end. Mouse button 0 is replayed as touch id 1 unless touches are present and already
 * simulated as the mouse, so one finger is not reported twice.
 */
using System;
using UnityEngine;

class TouchData
{
    public int id;
    public Vector2 pos;
}

[Serializable]
class TouchReceiver
{
    public string action;
    public GameObject receiver;
    /// <summary>
    /// A missing or destroyed receiver is skipped; otherwise the target needs a method named after
    /// action, as SendMessage reports an error when nothing handles it.
    /// </summary>
    public void Send(int touchId, Vector2 pos)
    {
        if (receiver)
        {
            TouchData data = new TouchData();
            data.pos = pos;
            data.id = touchId;

            receiver.SendMessage(action, data);
        }
    }
}

[Serializable]
class TouchSender
{
    public TouchReceiver[] receivers;

    public void Send(MonoBehaviour sender, int touchId, Vector2 pos)
    {
        for (int i = 0; i < receivers.Length; ++i)
        {
            TouchReceiver item = receivers[i];
            item.Send(touchId, pos);
        }
    }
}

public class TouchManager : MonoBehaviour
{
    [SerializeField]
    TouchSender onTouchBegin;
    [SerializeField]
    TouchSender onTouchEnd;
    [SerializeField]
    TouchSender onTouchMove;
    [SerializeField]
    TouchSender onTouchStationary;


    private Vector2 lastMousePos;
    private void Start()
    {
        this.lastMousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
    }

    void Update()
    {
        for (int i = 0; i < Input.touchCount; ++i)
        {
            Touch t = Input.GetTouch(i);
            if (t.phase == TouchPhase.Began)
            {
                onTouchBegin.Send(this, t.fingerId, t.position);
            }
            if (t.phase == TouchPhase.Moved)
            {
                onTouchMove.Send(this, t.fingerId, t.position);
            }
            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
            {
                onTouchEnd.Send(this, t.fingerId, t.position);
            }
            if (t.phase == TouchPhase.Stationary)
            {
                onTouchStationary.Send(this, t.fingerId, t.position);
            }
        }

        // mouse support for debug
        Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        if (Input.simulateMouseWithTouches && Input.touchCount > 0)
        {
            // The mouse is simulated from touches that were already reported above.
        }
        else if (Input.GetMouseButtonDown(0))
        {
            onTouchBegin.Send(this, 1, mousePos);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            onTouchEnd.Send(this, 1, mousePos);
        }
        else if (Input.GetMouseButton(0))
        {
            // lastMousePos is updated every frame, so this compares one frame's movement: more
            // than 0.01 pixels counts as a move, anything less as a stationary press.
            if (Vector2.Distance(mousePos, this.lastMousePos) > 0.01f)
            {
                onTouchMove.Send(this, 1, mousePos);
            }
            else
            {
                onTouchStationary.Send(this, 1, mousePos);
            }
        }

        this.lastMousePos = mousePos;
    }
}

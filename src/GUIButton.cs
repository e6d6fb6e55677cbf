/*
 * Tracks one immediate-mode GUI button from a press to its release. Set is called during the GUI
 * pass: it clears the per-frame flags and scales a rect laid out for 1280x720 to the current
 * screen. On the first frame the button reports held, it records which touch, or the mouse as id
 * 0, began inside it. CheckInput watches that touch or the mouse button for release and notes
 * whether it ended outside the rect. OnReleaseHandled then frees the button for the next press.
 */
using UnityEngine;

public class GUIButton
{
	public int id;
	public bool releaseInsideOnly;
	private bool isPressed = false;
	private bool wasPressed = false;
	private bool wasReleased = false;
	private bool wasLeaved = false;
	private bool wasReleasedOutside = false;
	private Rect currRect;

	private int touchId = -1;
	
	public bool IsPressed()
	{
		return isPressed;
	}
	
	public bool WasPressed()
	{
		return wasPressed;
	}

	public bool WasLeaved()
	{
		return wasLeaved;
	}

	public bool WasReleased()
	{
		// With releaseInsideOnly set, a release outside the rect does not count as a release.
		return releaseInsideOnly ? wasReleased && !wasReleasedOutside : wasReleased;
	}	
	
	public bool WasReleasedInside()
    {
        return !wasReleasedOutside;
	}

	
	public void Set(Rect rect, GUIContent content)
	{
		wasPressed = false;
		wasReleased = false;
		wasLeaved = false;
		wasReleasedOutside = false;
		currRect = rect;

		bool bTouched = (touchId != -1);
        // Example: on a 1920x1080 screen the factor is 1.5 on both axes, so a rect at (100,50) of
        // size 200x80 becomes (150,75) of size 300x120.
        Vector3 screenPropFact = new Vector3(1f*Screen.width/1280, 1f*Screen.height/720, 1);
        currRect.width *= screenPropFact.x;
        currRect.height *= screenPropFact.y;
        currRect.x *= screenPropFact.x;
        currRect.y *= screenPropFact.y;
		if (GUI.RepeatButton(currRect,content))
		{
			// While a touch is tracked, further repeat-button frames change nothing until
			// OnReleaseHandled clears touchId.
			if(bTouched == false)
			{
				if(isPressed == false)
				{					
					wasPressed = true;
					touchId = FindTouch(currRect);
				}
				isPressed = true;
			}
		}
	}
	
	public Vector2 GetTouchPos()
	{
		if(touchId != -1)
		{
			for(int i = 0; i < Input.touchCount; i++)
			{				
				Touch touch = Input.GetTouch(i);
				if(touch.fingerId == touchId) 
				{					
					return touch.position;
				}
			}
			// If the tracked finger is no longer among the current touches, the mouse position is
			// returned instead.
			return new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		}
		
		return Vector2.zero;
	}
	
	public void CheckInput()
	{
		if(touchId != -1)
		{
			for(int i = 0; i < Input.touchCount; i++)
			{				
				Touch touch = Input.GetTouch(i);
				if(touch.fingerId == touchId) 
				{
					if( touch.phase == TouchPhase.Ended ||
                        touch.phase == TouchPhase.Canceled ) 
					{
						wasReleased = true;
						// Touch positions start at the bottom left while GUI rects start at the
						// top left, so y is flipped before testing the rect.
						wasReleasedOutside = !currRect.Contains(new Vector2(touch.position.x, Screen.height-touch.position.y));
						isPressed = false;
					}
				}
			}
			
			if(touchId != -1)
			{
				if(Input.GetMouseButtonUp(0))
				{
					wasReleased = true;
					wasReleasedOutside = !currRect.Contains(new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y));
					isPressed = false;
				}
			}
		}
	}
	
	int FindTouch(Rect rect)
	{
		for(int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			if(touch.phase == TouchPhase.Began && rect.Contains(new Vector2(touch.position.x, Screen.height-touch.position.y)))
			{
				//found!
				return touch.fingerId;
			}
		}

        Vector2 mPos = new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y);
        if (rect.Contains(mPos))
        {
            //found!
            return 0;
        }
		Debug.Log("Found nothing");
        
		// Returning -1 leaves the button untracked, so CheckInput ignores it.
		return -1;
	}
	
	public void OnReleaseHandled()
	{
		touchId = -1;
	}
}

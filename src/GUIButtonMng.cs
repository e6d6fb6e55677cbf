/*
 * Keeps one static list of GUIButton objects, looked up by id, and turns their state into static
 * callbacks. AddButton is called during the GUI pass: it creates a button the first time an id is
 * seen, draws it, and fires onButtonPressed when a press starts. Update then checks every button
 * for release, fires onButtonReleased and frees the button.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIButtonMng : MonoBehaviour 
{
	private static List<GUIButton> buttons = new List<GUIButton>();
	
	public delegate void OnButtonPressedDelegate(int btnId);    
	public static OnButtonPressedDelegate onButtonPressed;

    public delegate void OnButtonReleasedDelegate(int btnId, bool inside);    
	public static OnButtonReleasedDelegate onButtonReleased;

	public static Vector2 GetButtonTouchPos(int btnId)
	{
		for (int i = 0; i < buttons.Count; i++)
		{
			if (buttons[i].id == btnId)
			{
				return buttons[i].GetTouchPos();
			}
		}
		return Vector2.zero;
	}
	
	public static void AddButton(int id, bool releaseInsideOnly, Rect rect, GUIContent content)
	{
		GUIButton button = null;
		for (int i = 0; i < buttons.Count; i++)
		{
			if (buttons[i].id == id)
			{
				button = buttons[i];
				break;
			}
		}

		if (button == null)
		{
			button = new GUIButton();
			button.id = id;
			// releaseInsideOnly is set only when the button is first created; later calls with a
			// different value do not change it.
			button.releaseInsideOnly = releaseInsideOnly;
			buttons.Add(button);
		}

		button.Set(rect, content);
		
		if (button.WasPressed())
		{
			// A handler must be assigned before the first press, because the delegate is called
			// directly.
			onButtonPressed(button.id);
		}
	}

	void Update () 
	{
		for (int i = 0; i < buttons.Count; i++)
		{
			buttons[i].CheckInput();
			if (buttons[i].WasReleased())
			{
				onButtonReleased(buttons[i].id, buttons[i].WasReleasedInside());
				buttons[i].OnReleaseHandled();
			}
			else if (!buttons[i].WasReleasedInside())
			{
				// A releaseInsideOnly button released outside is not reported, but its touch is
				// cleared too, so it takes later presses.
				buttons[i].OnReleaseHandled();
			}
		}
	}
}

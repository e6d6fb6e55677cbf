/*
 * Deactivates its object once the in-game clock reaches gameTime, and once, at gameTime plus the
 * offset, plays an optional GUI sound and spawns an optional effect at fxPosition, or at this
 * object when that is unset.
 */
using UnityEngine;
using Core;

public class HideObjectByTime : MonoBehaviour
{
	public float gameTime;
	public float fxAndSoundTimeOffcet;
	public AudioClip guiSound;
	public GameObject fxPrefab;
	public Transform fxPosition;

	private bool needFxAndSound = true;

	void Update ()
	{
		float gameTime = Core.Client.Game.Data.ModeData.TimeController.InGameTime.TotalGameTime;
		
		
		// With a zero or negative offset, the effect fires on or before the frame the object
		// hides.
		if(this.gameTime + fxAndSoundTimeOffcet <= gameTime && needFxAndSound)
		{
			if(guiSound != null)
			{
				GuiSoundsController.PlayClip(guiSound, GuiSoundsController.Chanel.Main, false);
			}			
			
			if(fxPrefab != null)
			{
				if(fxPosition == null)
				{
					fxPosition = transform;
				}
				
				Instantiate(fxPrefab, fxPosition.position, fxPosition.rotation);
			}
			
			needFxAndSound = false;
		}
		
		if(this.gameTime <= gameTime)
		{
			gameObject.SetActive(false);
		}
	}
}

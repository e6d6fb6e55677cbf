/*
 * Plays UI sounds through one of four SoundsChannel objects reached via a static instance that
 * Start sets and OnDestroy clears, so every static method works only while a live controller
 * exists. Callers pick a channel with the Chanel enum, which GetChanel maps to the matching
 * inspector field, and PlayClip either plays the clip outright or goes through EnsurePlaying.
 */
using UnityEngine;

public class GuiSoundsController : MonoBehaviour
{
	public enum Chanel
	{
	    Main = 0,
        SpeechCommentator = 10,
	    SpeechPlayer = 20,
	    SpeechOther = 30
	}

	private static GuiSoundsController This;

	public AudioClip reloadSound;
	public SoundsChannel channel;
	public SoundsChannel chanelSpeechComment;
    public SoundsChannel chanelSpeechPlayer;
	public SoundsChannel chanelSpeechOther;

	// Use this for initialization
	void Start ()
	{
		// All static methods go through This, so they need Start to have run on a controller
		// first.
		This = this;

		if (GameState.activeState == GameState.State.Tutorial)
		{
			// Only the commentator channel is silenced, and only when the tutorial is the active
			// state at startup.
			This.chanelSpeechComment.GetComponent<AudioSource>().volume = 0.0f;
		}
	}

	void OnDestroy()
	{
		This = null;
	}

	static public void PlaySwitchWeaponSound(AudioClip switchSound = null)
	{
		AudioClip targetSound = switchSound != null ? switchSound : This.reloadSound;
		This.channel.Play(targetSound);
	}

    public static void PlayClip(AudioClip clip, Chanel chanel = Chanel.Main, bool ensurePlaying = false, bool unimportant = false)
	{
	    if (clip == null)
	    {
	        return;
	    }

	    var chanelObj = This.GetChanel(chanel);

	    // Unimportant clips are dropped rather than cutting off whatever the channel is already
	    // playing.
	    if (unimportant && chanelObj.isPlaying)
	    {
	        return;
	    }

		PlayClipImpl(clip, chanelObj, ensurePlaying);
	}

    public static bool ChanelIsPlaying(Chanel chanel = Chanel.Main)
    {
        var chanelObj = This.GetChanel(chanel);
        return chanelObj.isPlaying;
    }

	private static void PlayClipImpl(AudioClip clip, SoundsChannel channel, bool ensurePlaying = false)
	{
		if (ensurePlaying)
		{
			channel.EnsurePlaying(clip, false);
		}
		else
		{
			channel.Play(clip, false);
		}
	}

	private SoundsChannel GetChanel(Chanel chanel)
	{
		switch (chanel)
		{
			case Chanel.Main:
				return This.channel;
			case Chanel.SpeechCommentator:
				return This.chanelSpeechComment;
			case Chanel.SpeechPlayer:
				return This.chanelSpeechPlayer;
			case Chanel.SpeechOther:
				return This.chanelSpeechOther;
		}

		// Reached only for a value outside the four declared ones, such as a cast number, and
		// callers then get null.
		return null;
	}
}

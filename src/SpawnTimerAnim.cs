/*
 * Shows the in-game clock on a TextMesh as minutes and zero-padded seconds, counting down to
 * targetTime, or up when inverse is false. Once the clock passes targetTime, it destroys or
 * disables itself. In Awake it turns 180 degrees for a Team1 local user. While the shown seconds
 * lie strictly between 0 and timeToShow, it plays the speech clip once and the tick clip on each
 * new second.
 */
using Core;
using UnityEngine;
using Assets.Scripts.UI.Progress;
using Core.Shared.GameLogic.Data;
using JetBrains.Annotations;

public class SpawnTimerAnim : UIPlayerRelatedMonoBehaviour {

	public float targetTime = 120;

	public bool inverse = true;
	public bool selfDestroy = true;
	public bool flipForTeam = true;

	public TextMesh textMesh;

	[SerializeField] private Team positioningTeam;
	[SerializeField] private bool needShowSpeach;
	[SerializeField] private AudioClip clip;
	[SerializeField] private float timeToShow;
	[SerializeField] private AudioClip tickClip;

	string oneDigitSecondsSeparator = " : 0";
	string twoDigitSecondsSeparator = " : ";

	int lastTickSeconds = 0;

	void Awake() 
	{
		UserInfo userInfo = Core.Client.Game.Data.Users.GetCurrent ();
		// Null-conditional access leaves localTeam null when there is no user or model, which
		// skips the turn.
		Team? localTeam = userInfo?.InGameUserModel?.Team;

		if (localTeam.HasValue) 
		{
			switch (localTeam.Value) 
			{
			case Team.Team1:
				{
					transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y + 180f, transform.localEulerAngles.z);
					break;
				}
			}
		}
	}

	// Update is called once per frame
	[UsedImplicitly]
	void Update ()
	{

		float gameTime = Core.Client.Game.Data.ModeData.TimeController.InGameTime.TotalGameTime;

		float value = inverse ? targetTime - gameTime : gameTime;

		if(value < 0) value = 0;

		int minutes = Mathf.FloorToInt(value / 60);
		// Seconds come from the truncated value; for example, 125.7 gives 2 minutes and 5 seconds,
		// shown as "2 : 05".
		int seconds = (int)value % 60;

		if(seconds < 10) {
			textMesh.text = minutes + oneDigitSecondsSeparator + seconds;
		} else {
			textMesh.text = minutes + twoDigitSecondsSeparator + seconds;
		}

		if(gameTime > targetTime)
		{
			if(selfDestroy == true)
			{
				Destroy(gameObject);
			}
			else
			{
				enabled = false;
			}
		}
		// Only the seconds part is tested, so ticks repeat in this window every minute, while the
		// speech plays once because needShowSpeach is then cleared.
		if (seconds > 0 && seconds < timeToShow) {
			if (needShowSpeach) {
				needShowSpeach = false;
				Core.Client.Game.SoundFactory.GetCommentator ().PlayAudioClip (clip);
			}

			if (lastTickSeconds != seconds) {
				lastTickSeconds = seconds;

				if (tickClip != null) {
					Core.Client.Game.SoundFactory.PlayOneShot (tickClip, gameObject);
				}
			}
		}
	}

	protected override void OnDestroyLocalPlayer()
	{}
}

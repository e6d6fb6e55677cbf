using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.MatchGameRoom;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
	/// <summary>
	/// One invitation badge, declined automatically if left unanswered for DECLINE_TIMEOUT seconds
	/// of real time.
	/// </summary>
	public class InviteHandler : MonoBehaviour
	{
		private const float DECLINE_TIMEOUT = 45f;

		public string JoinGroup { get; }

		[SerializeField] private Text fromLabel;
		[SerializeField] private List<GameObject> buttons = new List<GameObject>();
		[SerializeField] private GameObject waitingIndicator;
		[SerializeField] private float acceptBreakTime = 10f;

		private InvitationsPanel parent;
		private string _fromPlayFabId;
		private string _fromUserName;
		public int _expectedTeam;

		public string From
		{
			get { return fromLabel.text; }
		}

		public void Init(string from, string fromPlayfabId, InvitationsPanel panel, int expectedTeam)
		{
			_fromPlayFabId = fromPlayfabId;
			parent = panel;
			_fromUserName = from;
			this.fromLabel.text = from;
			_expectedTeam = expectedTeam;
		}

		/// <summary>
		/// The buttons are hidden at once so the invite cannot be accepted and declined together.
		/// </summary>
		public void OnAccept()
		{
			MatchGamePanel.CloseChooseFriendPanel();
			MatchButtonController.SetInvitationProgressStatus(true);
			StartCoroutine(AcceptCoroutine());
		}

		public void OnDecline()
		{
			MatchRoomNet.DenialInvite(_fromPlayFabId);
			parent.OnDissmis(gameObject);
		}

		[UsedImplicitly]
		void Start()
		{
			StartCoroutine(AutoDeclineCoroutine());
		}

		IEnumerator AutoDeclineCoroutine()
		{
			// Real time is used so the timeout still runs while game time is paused.
			yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(DECLINE_TIMEOUT));

			OnDecline();
		}

		IEnumerator AcceptCoroutine()
		{
			foreach (GameObject button in buttons)
			{
				button.SetActive(false);
			}

			waitingIndicator.SetActive(true);

			// Waits one second with the waiting indicator shown before the accept is sent.
			yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(1f));
			MatchRoomNet.AcceptInvite(_fromPlayFabId, _expectedTeam, _fromUserName);
			parent.OnDissmis(this.gameObject);
		}
	}
}

/*
 * Keeps one static panel instance that shows incoming group invitations as badge children of a
 * grid container, each set up through its InviteHandler. The static ShowInvitation and
 * RemoveInvitation calls do nothing while the instance is missing or inactive. uiBlocker's
 * raycastTarget is switched on when a badge is added and off on removal, dismissal or disable.
 * Disabling the panel destroys every badge under the container.
 */
using Assets.Scripts.UI.Common;
using JetBrains.Annotations;
using UnityEngine;

namespace UI.UGUI
{
	public class InvitationsPanel : MonoBehaviour
	{
		private static InvitationsPanel instance;
		public GameObject gridContainer;
		public GameObject badge;
		public EmptyGraphic uiBlocker;

		[UsedImplicitly]
		private void Awake()
		{
			instance = this;

			instance.uiBlocker.raycastTarget = false;
		}

		public static void ShowInvitation(string from, string fromPlayFabId, int expectedTeam)
		{
			if (instance == null || !instance.gameObject.activeSelf)
				return;

			// The sender's id is compared against each handler's JoinGroup, so a second invite
			// from an id that already has a badge is dropped.
			if (instance.HasInviteToGroup(fromPlayFabId))
				return;

			GameObject clone = UIHelper.AddChild(instance.gridContainer, instance.badge);

			InviteHandler inviteHandler = clone.GetComponent<InviteHandler>();

			inviteHandler.Init(from, fromPlayFabId, instance, expectedTeam);

			instance.uiBlocker.raycastTarget = true;
		}

		public static void RemoveInvitation(string from, string groupName)
		{
			if ((instance == null) || !instance.gameObject.activeSelf)
			{
				return;
			}

			// The blocker is switched off before the search, so it ends up off whether or not a
			// badge matches.
			instance.uiBlocker.raycastTarget = false;

			InviteHandler[] inviteHandlers = instance.gridContainer.GetComponentsInChildren<InviteHandler>();

			if (inviteHandlers != null)
			{
				foreach (InviteHandler inviteHandler in inviteHandlers)
				{
					// A badge is destroyed only when both the group name and the sender match.
					// Destroy takes effect at the end of the frame, so the array can still be
					// walked in this loop.
					if ((inviteHandler.JoinGroup == groupName) && (inviteHandler.From == from))
					{
						Destroy(inviteHandler.gameObject);
					}
				}
			}
		}

		protected bool HasInviteToGroup(string groupName)
		{
			InviteHandler[] inviteHandlers = gridContainer.GetComponentsInChildren<InviteHandler>();

			// Unity's GetComponentsInChildren returns an empty array when nothing matches, so the
			// length check is what covers an empty container.
			if (inviteHandlers == null || inviteHandlers.Length <= 0)
			{
				return false;
			}

			foreach (InviteHandler inviteHandler in inviteHandlers)
			{
				if (inviteHandler.JoinGroup == groupName)
				{
					return true;
				}
			}

			return false;
		}

		public void OnDissmis(GameObject invitationBadge)
		{
			Destroy(invitationBadge);

			instance.uiBlocker.raycastTarget = false;
		}

		/// <summary>
		/// Requires the instance to exist, because it is dereferenced without a check. OnDecline
		/// runs on each handler, and the match buttons are refreshed afterwards.
		/// </summary>
		public static void DismissAllInvites()
		{
			InviteHandler[] inviteHandlers = instance.gridContainer.GetComponentsInChildren<InviteHandler>();

			foreach (InviteHandler inviteHandler in inviteHandlers)
			{
				inviteHandler.OnDecline();
			}

			MatchButtonController.Instance.UpdateMatchButtons();
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			// Unity's overloaded null check also returns early when the container has been
			// destroyed.
			if (gridContainer == null)
			{
				return;
			}

			InviteHandler[] inviteHandlers = gridContainer.GetComponentsInChildren<InviteHandler>();

			if (inviteHandlers != null)
			{
				foreach (InviteHandler inviteHandler in inviteHandlers)
				{
					Destroy(inviteHandler.gameObject);
				}
			}

			uiBlocker.raycastTarget = false;
		}
	}
}

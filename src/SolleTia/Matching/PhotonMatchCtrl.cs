/*
 * Tracks the local matchmaking state in a static field and runs the static match entry points
 * through one instance. Every state change goes through SetState, which notifies onStateChanged.
 * Init chooses the group path or the private-room path and then broadcasts the current state.
 * StartGame continues only for the room master, and it picks a room type from isMatchMode and
 * PhotonMatchType. Several query members only log an error and return a constant.
 */
using Assets.Scripts.MatchGameRoom;
using Core;
using JetBrains.Annotations;
using UnityEngine;

namespace SolleTia.Matching
{
	public class PhotonMatchCtrl : MonoBehaviour
	{
		public enum State
		{
			NoNe,
			CreatingPrivateRoom,
			InPrivateRoom,
			JoiningRandomRoom,
			CreatingPublicRoom,
			WaitingForPlayers,
			InForeignRoom,
			InForeignRandomRoom,
			AcceptInvitation,
			WaitForJoiningRandomRoom,
			ReconnectToRoom,

			JoiningGroupRoom,
			InGroupRoom,
		}

		public delegate void OnStateChanged(State newState);

		public static OnStateChanged onStateChanged;

		public static State state { get; private set; }

		public static bool LaunchGame
		{
			get { UnityEngine.Debug.LogError("removed"); return false; }
			private set { }
		}

		public static bool isMatchRoom { get { UnityEngine.Debug.LogError("removed"); return false; } }
		public static bool isRatingMatchRoom { get { UnityEngine.Debug.LogError("removed"); return false; } }
		public static bool isCapturePointsMatchRoom { get { UnityEngine.Debug.LogError("removed"); return false; } }
		public static int GetRoomTypeId() 
		{
			UnityEngine.Debug.LogError("removed");
			return -1; 
		}

		/// <summary>
		/// True for the five public matchmaking states. Private, group, foreign private, invitation
		/// and reconnect states return false.
		/// </summary>
		public static bool isMatchMode
		{
			get
			{
				return state == State.JoiningRandomRoom ||
					state == State.CreatingPublicRoom ||
					state == State.WaitingForPlayers ||
					state == State.InForeignRandomRoom ||
					state == State.WaitForJoiningRandomRoom;
			}
		}

        public static bool CanSwitchProcess()
        {
            UnityEngine.Debug.LogError("removed"); return false;
        }

		private static PhotonMatchCtrl This;

        public bool debug;

		enum RoomType : int
		{
			Private = 0,
			Match = 100,
			RatingMatch = 200,
		}

		/// <summary>
		/// Fires onStateChanged even when the state is unchanged, so listeners receive the current
		/// value.
		/// </summary>
		public static void Init()
		{
			if (GroupNetCtrl.IsInGroup)
			{
				StartGroupProcess();
			}
			else
			{
				CreatePrivateRoom();
			}

			if (onStateChanged != null)
			    onStateChanged(state);
		}

		/// <summary>
		/// Does nothing without an instance. Inside a group, only the leader restarts the group
		/// process and other members leave the group.
		/// </summary>
		public static void StopMatchGame()
		{
			if (This == null) return;

			if (GroupNetCtrl.IsInGroup)
			{
				if (GroupNetCtrl.LocalMember.IsLeader)
				{
					StartGroupProcess();
				}
                else
			    {
                    MatchRoomNet.LeaveGroup();
			    }
            }
			else
			{
				CreatePrivateRoom();
			}
		}

        public static void CreatePrivateRoom()
        {
            if (This == null)
            {
                return;
            }
		}

		public static void StartGroupProcess()
		{
			if (This == null)
			{
				return;
			}
		}

		public static void StartSingle()
		{
			if (This == null)
			{
				return;
			}

			StartGame();
		}

		/// <summary>
		/// Returns false for a non-master. Example: in WaitingForPlayers with WaterDefence
		/// selected, the room type is RatingMatch. In InPrivateRoom it is Private, whatever the
		/// match type.
		/// </summary>
		public static bool StartGame()
		{
			if (!MatchRoomController.IsMasterOfRoom)
				return false;
			
			LaunchGame = true;

			if (!isMatchMode)
			{
				SetRoomType(RoomType.Private);
			}
			else
			{
				if (PhotonMatchType.isWaterDefence)
				{
					SetRoomType(RoomType.RatingMatch);
				}
				else
				{
					SetRoomType(RoomType.Match);
				}
            }

            Core.Debug.LogError("REMOVED !1");
            return true;
        }


        private static void SetRoomType(RoomType type)
		{
			UnityEngine.Debug.LogError("removed");
		}

		/// <summary>
		/// Skips both the assignment and the notification when the state is the same, unless force
		/// is set.
		/// </summary>
		private static void SetState(State newState, bool force = false)
		{
			if (newState == state && !force)
			{
				return;
			}

			state = newState;

			if (onStateChanged != null)
			{
				onStateChanged(newState);
			}
		}

		/// <summary>
		/// Uses `This`, so it must run after `This` has been assigned, as Awake does.
		/// </summary>
		private static void Reset()
		{
			SetState(State.NoNe);
			This.StopAllCoroutines();
		}

		/// <summary>
		/// A second instance leaves `This` unchanged but still resets the shared state and stops
		/// the singleton's coroutines.
		/// </summary>
		void Awake()
		{
			if (This == null)
			{
				This = this;
			}

			Reset();
		}


		public static void SetGroupRoomState()
		{
			SetState(State.InGroupRoom);
		}
	}
}

/*
 * Drives the main camera for the user's object. The instance that initialises for the user becomes
 * the static Instance and picks its settings by match type. In LateUpdate it eases the camera
 * toward a target point built from the followed transform plus a smoothed facing offset, then
 * clamps that point to a height range and to the CameraConstrain polygon. Static flags for player
 * mode, tactics mode and user movement are shared with callers, and each initialisation resets
 * them. On a 0.16 second timer it also reports whether subscribed objects fall inside a slightly
 * enlarged screen rect.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.CaptureAspects.Visuals;
using Core.Shared.GameLogic.Aspects.ControlAspects;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameObjects;
using Core.UI.SlotsElements;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Visual
{
	public partial class CameraVisualAspect : BaseAspect, ICameraVisualAspect
	{
		/// <summary>
		/// Velocity state that SmoothDamp carries between frames for facingDir.
		/// </summary>
		private Vector3 curentVelocity;
		/// <summary>
		/// Lerp source for each frame; TeleportTo writes it to make a jump.
		/// </summary>
		private Vector3 currentPosition;
		private Vector3 facingDir;
		private Vector3 lastFaceDirection;
		/// <summary>
		/// Added to every look point, and mirrored in x and z when the team flips.
		/// </summary>
		private Vector3 movingCameraOffset;
		private Vector3 newPosition;
		private Vector3 targetPosition;

		private const string ANIM_BLUR = "Blur";

		private const float SLOW_MOVE = 3f;

		protected const float FAST_MOVE = 8f;

		private const float CAMERA_MOVE_DIRECTION_OFFSET = 3f;

		private const float CAMERA_FX_ADDITIONAL_RANGE = 0.1f;

		private const float UPDATE_SEEABLE_TIMEOUT = 0.16f;

		public CameraSettings CameraSettings;

		/// <summary>
		/// Team the view is currently rotated for. It starts as Team0, so a first flip to Team0
		/// repositions the view without rotating it.
		/// </summary>
		private Team positioningTeam = Team.Team0;

		public static bool PlayerModeAvaileable = true;

		public static bool TacticModeAvailable = true;

		public static bool IsInTacticsMode = false;

		public static bool IsUserObjectMoved = false;

		/// <summary>
		/// Set by InitializeCameraVisual; LateUpdate does nothing on any other instance.
		/// </summary>
		public static CameraVisualAspect Instance;

		private float cameraSmooth = 2f;

		private IMovableAspect activeMovableAspect;

		/// <summary>
		/// Keyed by the watched object; an entry is created on its first subscription and removed
		/// when its last handler leaves.
		/// </summary>
		private Dictionary<MonoBehaviour, SeeableSubscriber> seeableSubscribers;

		private UpdateTimeout updateSeeableTimeout;

		/// <summary>
		/// Screen rect used by IsSeeable; it has zero size until the first UpdateSeeableStatuses.
		/// </summary>
		private Rect seeanCameraRect;

		public CameraVisualAspect()
		{
			movingCameraOffset = Vector3.zero;
			facingDir = Vector3.zero;
			curentVelocity = Vector3.zero;
		}

		private CameraVisualConfig Config
		{
			get
			{
				return GetConfig<CameraVisualConfig>();
			}
		}

		public static Transform TargetTransform { get; private set; }

		/// <summary>
		/// Null while no instance has initialised.
		/// </summary>
		public static Vector3? TargetPosition
		{
			get
			{
				if (Instance == null)
				{
					return default(Vector3?);
				}
				return Instance.targetPosition;
			}
		}

		/// <summary>
		/// Initialises now only if the owner already belongs to the user; otherwise
		/// OnChangeBelongToUser does it later. The tutorial branch sets IsUserObjectMoved after
		/// initialisation, because initialisation resets it to false.
		/// </summary>
		public override void AllAspectsStarted()
		{
			if (base.Owner.BelongsToUser)
			{
				InitializeCameraVisual();
			}
			currentPosition = base.transform.position;
			base.Owner.OnChangeBelongToUser += OnChangeBelongToUser;
			if (Config.IsTutorialCamera)
			{
				SetTargetTransform(base.Owner.transform);
				IsUserObjectMoved = true;
			}
			updateSeeableTimeout = new UpdateTimeout(UPDATE_SEEABLE_TIMEOUT);
		}

		private void OnChangeBelongToUser(bool isBelongs)
		{
			// Detaches from the previous movable before a re-initialisation picks a new one, so
			// the old unit no longer drives IsUserObjectMoved.
			if (activeMovableAspect != null)
			{
				activeMovableAspect.OnChangeMoving -= OnChangeMoving;
			}
			if (isBelongs)
			{
				InitializeCameraVisual();
			}
		}

		private void InitializeCameraVisual()
		{
			Instance = this;
			CameraSettings = Config.DefaultCameraSettings;
			// Seeded only while still zero, so an offset already mirrored by an earlier flip
			// survives re-initialisation.
			if (movingCameraOffset == Vector3.zero)
			{
				movingCameraOffset = CameraSettings.MovingCameraOffset;
			}
			// The flip runs before the match-type override below, so RotateForTeam is read from
			// the default settings.
			FlipCameraForTeam(base.Owner.GetActiveAspect<ITeamAspect>().Team);
			if (!Config.IsTutorialCamera)
			{
				// The first entry whose match type equals the current game's match type wins.
				foreach (CameraModeSettings modeSetting in Config.ModeSettings)
				{
					if (modeSetting.MatchType.Equals(SharedSingletons.GameTypeHandler.CurrentGame.GetCurrentGameMatchType()))
					{
						CameraSettings = modeSetting.Settings;
						break;
					}
				}
				// Outside the tutorial, the camera listens to the movable of the user's controlled
				// unit, which may be absent.
				activeMovableAspect = global::Core.Client.Game.Data.Users.GetCurrent().InGameUserModel.GetUserObject().GetUserControlledUnit()?.GetActiveAspect<IMovableAspect>();
			}
			else
			{
				activeMovableAspect = base.Owner.GetActiveAspect<IMovableAspect>();
			}
			if (activeMovableAspect != null)
			{
				activeMovableAspect.OnChangeMoving += OnChangeMoving;
			}
			// These flags are static, so re-initialising resets them for every reader.
			PlayerModeAvaileable = true;
			TacticModeAvailable = true;
			IsInTacticsMode = false;
			IsUserObjectMoved = false;
		}

		public void OnChangeMoving(bool value)
		{
			if (!Config.IsTutorialCamera)
			{
				ClassicMovableAspect classicMovableAspect = activeMovableAspect as ClassicMovableAspect;
				// Fixed and FixedSpeed movement count as moving, whatever value is passed in.
				if (classicMovableAspect != null && (classicMovableAspect.ModeOfMovement == Core.GameLogic.Aspects.Movable.Helpers.ModeOfMovement.Fixed || classicMovableAspect.ModeOfMovement == Core.GameLogic.Aspects.Movable.Helpers.ModeOfMovement.FixedSpeed))
				{
					value = true;
				}
				IsUserObjectMoved = value;
			}
			else
			{
				IsUserObjectMoved = value;
			}
		}

		public void SubscribeOnSeeableStatus(MonoBehaviour item, Action<bool> onChange)
		{
			if (seeableSubscribers == null)
			{
				seeableSubscribers = new Dictionary<MonoBehaviour, SeeableSubscriber>();
			}
			// Keeps one subscriber per object; its constructor takes a first reading.
			if (!seeableSubscribers.ContainsKey(item))
			{
				seeableSubscribers[item] = new SeeableSubscriber(this, item);
			}
			seeableSubscribers[item].OnChange += onChange;
		}

		public void UnsubscribeFromSeeableStatus(MonoBehaviour item, Action<bool> onChange)
		{
			if (seeableSubscribers != null && seeableSubscribers.ContainsKey(item))
			{
				seeableSubscribers[item].OnChange -= onChange;
				if (seeableSubscribers[item].IsEmpty())
				{
					seeableSubscribers.Remove(item);
				}
			}
		}

		public bool IsSeeable(MonoBehaviour item)
		{
			if (item == null)
			{
				return false;
			}
			// Before the first rect update the width is 0, so every object counts as visible.
			if (seeanCameraRect.width < 2f)
			{
				return true;
			}
			Vector3 position = Camera.main.WorldToScreenPoint(item.transform.position);
			// Rect.Contains tests only the x and y of the screen point.
			return seeanCameraRect.Contains(position);
		}

		protected void UpdateSeeableStatuses()
		{
			Rect pixelRect = Camera.main.pixelRect;
			// Grows the pixel rect by 10% of its size on each side; a 1920x1080 view becomes x
			// -192, y -108, 2304x1296.
			pixelRect.x -= CAMERA_FX_ADDITIONAL_RANGE * pixelRect.width;
			pixelRect.y -= CAMERA_FX_ADDITIONAL_RANGE * pixelRect.height;
			pixelRect.width += CAMERA_FX_ADDITIONAL_RANGE * pixelRect.width * 2f;
			pixelRect.height += CAMERA_FX_ADDITIONAL_RANGE * pixelRect.height * 2f;
			seeanCameraRect = pixelRect;
			if (seeableSubscribers == null)
			{
				return;
			}
			foreach (SeeableSubscriber value in seeableSubscribers.Values)
			{
				value.Update();
			}
		}

		/// <summary>
		/// While the camera follows a target, LateUpdate overwrites this value every frame.
		/// </summary>
		public void MoveCameraTo(Vector3 pos)
		{
			targetPosition = pos;
		}

		/// <summary>
		/// Applies the height clamp and the moving offset to pos, and the non-instant path eases
		/// there.
		/// </summary>
		public void SetLookAtWorldPosition(Vector3 pos, bool instant = false)
		{
			if (instant)
			{
				// An instant jump triggers the transition image and teleports the camera to the
				// position.
				Assets.Scripts.UI.Patterns.SingletonMonobehaviour<Assets.Scripts.UI.Common.UIBattleManager>.Instance?.TransitiveImage?.Activate();
				TeleportTo(LookAt(pos));
			}
			else
			{
				targetPosition = LookAt(pos);
			}
		}

		/// <summary>
		/// Skipped when the settings disable rotation or the current match type is listed as
		/// ignored. On an actual team change the offset (16,0,0) becomes (-16,0,0), and the camera
		/// swings 180 degrees around the world origin.
		/// </summary>
		public void FlipCameraForTeam(Team team)
		{
			if (!CameraSettings.RotateForTeam || (Config?.RotationIgnoredMatchTypes != null && Config?.RotationIgnoredMatchTypes.Count > 0 && Config.RotationIgnoredMatchTypes.Contains(SharedSingletons.GameTypeHandler.CurrentGameMatchType)))
			{
				return;
			}
			// Repositions the view on every call, but rotates it only when the team actually
			// changes.
			CameraConstrain.Instance.ChangePosition(team);
			if (positioningTeam != team)
			{
				positioningTeam = team;
				movingCameraOffset = new Vector3(0f - movingCameraOffset.x, movingCameraOffset.y, 0f - movingCameraOffset.z);
				CameraConstrain.Instance.transform.Rotate(CameraConstrain.Instance.transform.transform.up, 180f);
				Camera.main.transform.RotateAround(Vector3.zero, Vector3.up, 180f);
				CameraConstrain.Instance.RotatePoints();
			}
			// Lets the player's control aspect recompute its screen mapping after the view may
			// have turned.
			if (global::Core.Client.Game.Data.Users.GetCurrent()?.InGameUserModel?.GetUserObject()?.GetActiveAspect<IControlAspect>() is PlayerControlAspect playerControlAspect)
			{
				playerControlAspect.ChangeScreenCoordinates();
			}
		}

		/// <summary>
		/// Clamps the point's height into HeightRange and adds movingCameraOffset. With the
		/// defaults, (5,0,3) becomes (5,19,3), plus (16,0,0), giving (21,19,3).
		/// </summary>
		private Vector3 LookAt(Vector3 at)
		{
			Plane plane = new Plane(Vector3.up, Vector3.zero);
			Vector3 position = PlayerInputController.PlaneRayIntersection(plane, new Ray(at, base.transform.forward));
			Vector3 lookAt = at;
			lookAt.y = Mathf.Clamp(lookAt.y, CameraSettings.HeightRange.x, CameraSettings.HeightRange.y);
			return lookAt + movingCameraOffset;
		}

		private void LateUpdate()
		{
			if (this != Instance)
			{
				return;
			}
			// Follows the target only outside tactics mode; otherwise targetPosition keeps what
			// MoveCameraTo or SetLookAtWorldPosition set.
			if (!IsInTacticsMode && PlayerModeAvaileable && TargetTransform)
			{
				// The user's unit supplies the facing direction, and the tutorial camera uses its
				// own owner instead.
				IGameObject userUnit = (Config.IsTutorialCamera ? base.Owner : global::Core.Client.Game.Data.Users.GetCurrent().InGameUserModel?.GetUserObject().GetActiveAspect<IUnitRespawnControlAspect>().GetDependentObject(UserUnitRespawnType.Player));
				Vector3 additionalOffset = CalculateAdditionalOffset(userUnit) * CameraSettings.AdditionalCameraOffsetCoefficient;
				// Eases the look-ahead toward the facing offset over CameraTimeDelta seconds. With
				// the defaults, facing (1,0,0) gives a goal of 3 times 2, that is (6,0,0).
				facingDir = Vector3.SmoothDamp(facingDir, additionalOffset, ref curentVelocity, CameraSettings.CameraTimeDelta);
				targetPosition = LookAt(TargetTransform.position + facingDir);
			}
			Vector3 finishPos = targetPosition;
			float appendSmooth = SLOW_MOVE;
			// With appendSmooth equal to SLOW_MOVE (3), cameraSmooth always ends at 3, so the lerp
			// factor is 0.045 per frame, or 0.09 in tactics mode with the default modificator of 2.
			if (cameraSmooth > appendSmooth)
			{
				cameraSmooth = appendSmooth;
			}
			else
			{
				cameraSmooth = Mathf.Clamp(cameraSmooth += 0.08f, SLOW_MOVE, appendSmooth);
			}
			finishPos.y = Mathf.Clamp(finishPos.y, CameraSettings.HeightRange.x, CameraSettings.HeightRange.y);
			float lerpFactor = 0.015f * cameraSmooth;
			if (IsInTacticsMode)
			{
				lerpFactor *= CameraSettings.TacticsModeMobileSpeedModificator;
			}
			// currentPosition keeps the unconstrained lerp result, and only the value sent to the
			// camera is pulled back into the polygon.
			newPosition = Vector3.Lerp(currentPosition, finishPos, lerpFactor);
			currentPosition = newPosition;
			if (!CameraConstrain.Instance.IsPointBelongPolygon(newPosition))
			{
				newPosition = CameraConstrain.Instance.GetPolygonIntersectionPoint(newPosition);
			}
			// Visibility checks run only when the timeout elapses, not on every frame.
			if (updateSeeableTimeout.CheckAndReset())
			{
				UpdateSeeableStatuses();
			}
			Camera.main.transform.position = newPosition;
		}

		/// <summary>
		/// A zero face direction reuses the last non-zero one, so the look-ahead holds while the
		/// unit stands still. The result is the direction times 3, so (0,0,1) gives (0,0,3).
		/// </summary>
		private Vector3 CalculateAdditionalOffset(IGameObject userUnit)
		{
			Vector3 result = Vector3.zero;
			if (userUnit != null)
			{
				Vector3 faceDirection = userUnit.GetActiveAspect<IFaceDirectionAspect>().FaceDirection;
				if (faceDirection == Vector3.zero)
				{
					faceDirection = lastFaceDirection;
				}
				else
				{
					lastFaceDirection = faceDirection;
				}
				result = faceDirection * CAMERA_MOVE_DIRECTION_OFFSET;
			}
			return result;
		}

		public void TeleportToTarget()
		{
			if (TargetTransform != null)
			{
				TeleportTo(LookAt(TargetTransform.position));
			}
		}

		/// <summary>
		/// Sets the target and moves the lerp source there horizontally, keeping the current height
		/// clamped to HeightRange. The camera itself moves on the next LateUpdate.
		/// </summary>
		public void TeleportTo(Vector3 pos)
		{
			targetPosition = pos;
			pos = new Vector3(pos.x, currentPosition.y, pos.z);
			pos.y = Mathf.Clamp(pos.y, CameraSettings.HeightRange.x, CameraSettings.HeightRange.y);
			currentPosition = pos;
		}

		/// <summary>
		/// Leaves tactics mode. Outside the tutorial, pressing the movement joystick also leaves
		/// it, and removing the handler before adding it keeps only one handler across repeated
		/// calls.
		/// </summary>
		public static void SetTargetTransform(Transform newTargetTransform)
		{
			TargetTransform = newTargetTransform;
			if (Instance == null || !Instance.Config.IsTutorialCamera)
			{
				SlotJoystickElement joystick = global::Core.Client.Game.UI.SlotsElementsManager.GetJoystickByType(JoysticksType.MovementJoystick);
				if (joystick)
				{
					joystick.OnDown -= DisableTacticsMode;
					joystick.OnDown += DisableTacticsMode;
				}
			}
			IsInTacticsMode = false;
		}

		public static void SetActiveTacticsMode(bool isActive)
		{
			IsInTacticsMode = isActive;
		}

		private static void DisableTacticsMode(string elementName)
		{
			SetActiveTacticsMode(isActive: false);
		}

		public override void Release()
		{
		}

		/// <summary>
		/// Tracks one object's visibility and passes the new value to OnChange when it differs from
		/// the last reported one, or when forced.
		/// </summary>
		protected class SeeableSubscriber
		{
			private CameraVisualAspect based;

			private MonoBehaviour subject;

			private bool lastSeeable;

			public event Action<bool> OnChange;

			public SeeableSubscriber(CameraVisualAspect parent, MonoBehaviour item)
			{
				based = parent;
				subject = item;
				// No handler exists yet at construction, so this forced call fires nothing and
				// lastSeeable stays false.
				Update(true);
			}

			public void Update(bool forceInvoce = false)
			{
				bool isSeeable = based.IsSeeable(subject);
				if ((lastSeeable != isSeeable || forceInvoce) && OnChange != null)
				{
					// lastSeeable is updated only when a handler is attached.
					OnChange(lastSeeable = isSeeable);
				}
			}

			/// <summary>
			/// True once every handler has unsubscribed.
			/// </summary>
			public bool IsEmpty()
			{
				return OnChange == null;
			}
		}
	}
}

/*
 * Guides low-level players toward a capture point to attack. Every updateDelay seconds it picks a
 * point for the player's team. If no living enemy is within distanceToPoint of that point, it
 * turns on the helper objects, places pointArrowObject above the point and aims the
 * NavigationArrowAssistant at it. In every other case, including any exception, the helpers are
 * hidden and the navigation arrow is detached from the unit. The arrow is reattached to the
 * player's current unit only while its parent is null, which each hide ensures.
 */
using Core;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameObjects;
using SolleTia.BackEnd;
using UnityEngine;

namespace InGameTutorialsAssistants.CapturePointsAssistants
{
	public class CapturePointHelpAssistant : MonoBehaviour
	{
		private static Core.Shared.GameLogic.DataContainers.GameDataContainer Data => Core.Client.Game.Data;

		[SerializeField]
		private int maxLevel = 50;

		[SerializeField]
		private float updateDelay = 2f;

		[SerializeField]
		private GameObject[] helpersObjects;

		[SerializeField]
		private GameObject pointArrowObject;
		[SerializeField]
		private Vector3 pointArrowOffset = Vector3.zero;

		[SerializeField]
		private NavigationArrowAssistant navigationArrowAssistant;

		[SerializeField]
		private Vector3 navigationArrowLocalPosition = Vector3.zero;

		[SerializeField]
		private int distanceToPoint = 15;

		private float nextUpdateTime;
		private CapturedPointsMode captureMode;
		/// <summary>
		/// The cast assumes the current mode is a CapturedPointsMode. The first non-null result is
		/// cached and reused for the object's lifetime.
		/// </summary>
		private CapturedPointsMode Mode
		{
			get
			{
				if (captureMode == null)
				{
					var mode = Data.ModeData;
					if (mode != null)
						captureMode = (CapturedPointsMode)mode;
				}

				return captureMode;
			}
		}

		private void Awake()
		{
			// Deactivating the object also stops Update, so players above maxLevel never run any
			// of this.
			if (PlayFabUserInfoCtrl.currentLevel > this.maxLevel)
			{
				this.gameObject.SetActive(false);
				return;
			}
		}

		private void Update()
		{
			if (Time.time < nextUpdateTime)
			{
				return;
			}

			// Advances from its own previous value, not from Time.time. After a long gap, e.g. a
			// first frame at 10 s with a 2 s delay, several consecutive frames run the check until
			// nextUpdateTime passes Time.time.
			nextUpdateTime += updateDelay;

			if (this.Mode == null)
			{
				return;
			}

			try
			{
				var objectData = Data.Users.GetCurrent()?.InGameUserModel?.GetUserObject();
				if (objectData == null || objectData.IsDestroyed)
				{
					DisableHelpersObjects();
					return;
				}

				var respawnControl = objectData.GetActiveAspect<IUnitRespawnControlAspect>();
				if (respawnControl == null || respawnControl.IsRespawning)
				{
					DisableHelpersObjects();
					return;
				}

				var teamAspect = objectData.GetActiveAspect<ITeamAspect>();

				//поиск чужих поинтов
				if (teamAspect == null)
				{
					DisableHelpersObjects();
					return;
				}

				Core.Shared.GameLogic.Aspects.CaptureAspects.CapturablePointAspect nearestPoint = null;
				// Result: the first uncaptured point next to a point the player's team has
				// captured, which ends the loop. Failing that, the last point whose DefaultTeam is
				// the player's team.
				foreach (var point in this.Mode.CapturablePointsAspects)
				{
					if (point.DefaultTeam == teamAspect.Team)
					{
						nearestPoint = point;
					}

					if (point.IsCaptured)
					{
						continue;
					}

					if (point.LeftPoint != null)
					{
						if (point.LeftPoint.IsCaptured && point.LeftPoint.PointTeam == teamAspect.Team)
						{
							nearestPoint = point;
							break;
						}
					}

					if (point.RightPoint != null)
					{
						if (point.RightPoint.IsCaptured && point.RightPoint.PointTeam == teamAspect.Team)
						{
							nearestPoint = point;
							break;
						}
					}
				}

				bool isEnemyOnPoint = false;
				if (nearestPoint != null)
				{
					var pointPosition = nearestPoint.Owner.Position;
					// Any living object whose team differs from the player's and is within
					// distanceToPoint counts as an enemy on the point. Objects with no team are
					// ignored.
					Data.ModeData.ObjectsContainer.ForEach<IDeathAspect>(aspect =>
					{
						if (isEnemyOnPoint || aspect.IsDead)
						{
							return;
						}

						var team = aspect.Owner.GetActiveAspect<ITeamAspect>()?.Team;
						if (team == null || team == teamAspect.Team)
						{
							return;
						}

						if (MathHelper.IsPointInsideDistance(pointPosition, aspect.Owner.Position, distanceToPoint))
						{
							isEnemyOnPoint = true;
							return;
						}
					});

					if (!isEnemyOnPoint)
					{
						// The arrow placement and destination are set inside this loop, once per
						// helper; with an empty helpersObjects array they are not updated at all.
						foreach (var helper in helpersObjects)
						{
							helper.SetActive(true);

							pointArrowObject.transform.position = pointPosition + pointArrowOffset;
							// A null parent means the arrow was detached by DisableHelpersObjects
							// or never attached. It is then attached to the current unit, so it
							// follows a respawned unit, and its local offset is reset.
							if (navigationArrowAssistant.transform.parent == null)
							{
								var gameObject = objectData.GetUserControlledUnit();
								if (gameObject != null)
								{
									navigationArrowAssistant.transform.parent = gameObject.transform;
									navigationArrowAssistant.transform.localPosition = navigationArrowLocalPosition;
								}
								else
								{

									navigationArrowAssistant.gameObject.SetActive(false);
								}
							}

							navigationArrowAssistant.SetDestination(pointPosition);

						}

						// Returns so the hide call below is reached only when there is no point or
						// an enemy stands on it.
						return;
					}


				}


				DisableHelpersObjects();

			}
			catch
			{
				// Any exception during the check hides the helpers instead of leaving them showing
				// stale guidance.
				DisableHelpersObjects();
			}
		}

		private void DisableHelpersObjects()
		{
			foreach (var helper in helpersObjects)
			{
				helper.SetActive(false);
			}


			// Detaching lets the next show reattach the arrow to whatever unit the player controls
			// at that time.
			navigationArrowAssistant.transform.parent = null;


		}
	}
}

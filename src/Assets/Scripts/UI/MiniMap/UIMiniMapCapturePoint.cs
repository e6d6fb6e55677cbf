/*
 * Drives one capture point's minimap marker. Team images show who holds the point, and a warning
 * image flags threats for the local player's team, based on the point itself and on its
 * neighbouring points for that team. Update keeps calling SetPoints until the local user object,
 * the current point and any configured neighbours all exist. It then subscribes to their events
 * and applies their present state once. Destruction of the point or the user object, or a change
 * of the user's team, calls ClearFields, which unsubscribes, resets the flags and lets Update
 * resolve everything again, including neighbours for the new team.
 */
using System;
using System.Linq;
using Core;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.MiniMap
{
    public class UIMiniMapCapturePoint : MonoBehaviour
    {
        [SerializeField] private Image blueTeamImage;
        [SerializeField] private Image yellowTeamImage;
        [SerializeField] private Image warningObjectImage;
        [SerializeField] private Color greenColor;
        [SerializeField] private Color redColor;
        [SerializeField] private GameObjectConfig currentPointConfig;
        /// <summary>
        /// Each array is searched for the first entry whose Team equals the local player's team; a
        /// team without an entry gets no next or previous point.
        /// </summary>
        [SerializeField] private UIPointWithTeam[] nextPointConfigs;
        [SerializeField] private UIPointWithTeam[] previousPointConfigs;

        private ICapturableAspect currentPoint;
        private ICapturableAspect    nextPoint;
        private ICapturableAspect    previousPoint;

        private bool isPointsSetted;
        private bool isCaptured;
        private IGameObject userObject;

        public ICapturableAspect CurrentPoint { get { return currentPoint; } }

        /// <summary>
        /// Read from the current user on every access, so after a team change it already reports
        /// the new team.
        /// </summary>
        private Team PlayerTeam { get { return Core.Client.Game.Data.Users.GetCurrent().InGameUserModel.Team; } }

        [UsedImplicitly]
        private void Start()
        {
            // Without a config the component is disabled so Update never runs, but the team images
            // are still hidden below.
            if (currentPointConfig == null)
            {
                UnityEngine.Debug.LogError($"Point config for point = {gameObject.name} are null!!!");
                enabled = false;
            }
            blueTeamImage.gameObject.SetActive(false);
            yellowTeamImage.gameObject.SetActive(false);
        }

        private void Update()
        {
            if (!isPointsSetted)
            {
                SetPoints();
            }
        }

        private void SetPoints()
        {
            // The user object is resolved first. Until it exists nothing else is looked up, and
            // its destroy and team-change events are hooked once per resolution.
            if (userObject == null)
            {
                userObject = Core.Client.Game.Data.Users.GetCurrent().InGameUserModel.GetUserObject();
                if (userObject == null)
                {
                    return;
                }
                userObject.OnDestroy += OnUserObjectDestroy;
                userObject.GetActiveAspect<ITeamAspect>().OnTeamChanged += OnUserTeamChanged;
            }

            if (currentPoint == null)
            {
                // FindPoint returns null while the point object does not exist yet, and the next
                // frame retries.
                currentPoint = FindPoint(currentPointConfig);
                if (currentPoint == null)
                {
                    return;
                }

                var nextConfig = nextPointConfigs.FirstOrDefault(e => e.Team.Equals(PlayerTeam));
                if (nextConfig != null)
                {
                    nextPoint = FindPoint(nextConfig.PointConfig);
                    if (nextPoint == null)
                    {
                        // currentPoint is cleared so this whole block runs again on later frames
                        // and the missing neighbour is searched again.
                        currentPoint = null;
                        return;
                    }
                }

                var previousConfig = previousPointConfigs.FirstOrDefault(e => e.Team.Equals(PlayerTeam));
                if(previousConfig != null)
                {
                    previousPoint = FindPoint(previousConfig.PointConfig);
                    if (previousPoint == null)
                    {
                        currentPoint = null;
                        return;
                    }
                }

                // Set before subscribing, so Update stops calling SetPoints once every required
                // point is found.
                isPointsSetted = true;

                currentPoint.Owner.OnDestroy += OnCurrentPointDestroy;
                currentPoint.OnCaptured += OnCurrentPointCaptured;
                currentPoint.OnLoosed += OnCurrentPointLoosed;
                currentPoint.OnCapturablePercentChanged += OnCurrentPointPercentChanged;
                // Handlers are called once directly to show the state that existed before
                // subscribing; the Loosed handlers ignore their team argument.
                if (currentPoint.IsCaptured)
                {
                    OnCurrentPointCaptured(currentPoint.PointTeam, currentPoint);
                }
                else
                {
                    OnCurrentPointLoosed(Team.Neutral);
                }

                if (nextPoint != null)
                {
                    nextPoint.OnCaptured += OnNextPointCaptured;
                    nextPoint.OnLoosed += OnNextPointLoosed;

                    if (nextPoint.IsCaptured)
                    {
                        OnNextPointCaptured(nextPoint.PointTeam, nextPoint);
                    }
                    else
                    {
                        OnNextPointLoosed(Team.Neutral);
                    }
                }

                if (previousPoint != null)
                {
                    previousPoint.OnCaptured += OnPreviousPointCaptured;
                    previousPoint.OnLoosed += OnPreviousPointLoosed;

                    if (previousPoint.IsCaptured)
                    {
                        OnPreviousPointCaptured(previousPoint.PointTeam, previousPoint);
                    }
                    else
                    {
                        OnPreviousPointLoosed(Team.Neutral);
                    }
                }
            }
        }

        /// <summary>
        /// isCaptured records whether the local player's team holds this point. The warning is
        /// tinted red when it does and green otherwise, then hidden until a neighbour or capture
        /// progress shows it. Team0 shows the blue image and any other team shows the yellow one.
        /// </summary>
        private void OnCurrentPointCaptured(Team team, ICapturableAspect capturableAspect)
        {
            isCaptured = team.Equals(PlayerTeam);
            warningObjectImage.color = isCaptured ? Color.red : Color.green;
            warningObjectImage.gameObject.SetActive(false);
            if (team.Equals(Team.Team0))
            {
                blueTeamImage.gameObject.SetActive(true);
            }
            else
            {
                yellowTeamImage.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Clears ownership and hides both team images; the warning is reset to green but its
        /// visibility is left as it is.
        /// </summary>
        private void OnCurrentPointLoosed(Team team)
        {
            isCaptured = false;
            warningObjectImage.color = Color.green;
            blueTeamImage.gameObject.SetActive(false);
            yellowTeamImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only while the player's team holds the point: the warning shows whenever the point's
        /// state is anything other than FullyCaptured, and hides once it returns to FullyCaptured.
        /// </summary>
        private void OnCurrentPointPercentChanged(float value)
        {
            if (isCaptured)
            {
                warningObjectImage.gameObject.SetActive(!currentPoint.ElementState.Equals(CapturableElementState.FullyCaptured));
            }
        }

        /// <summary>
        /// Capture of the previous point by the player's team shows the warning in whatever colour
        /// it currently has; captures by other teams leave it unchanged.
        /// </summary>
        private void OnPreviousPointCaptured(Team team, ICapturableAspect capturableAspect)
        {
            if (team.Equals(PlayerTeam))
            {
                warningObjectImage.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Losing the previous point hides the warning regardless of who lost it or who holds the
        /// current point.
        /// </summary>
        private void OnPreviousPointLoosed(Team team)
        {
            warningObjectImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// If the player's team takes the next point, the warning hides. If another team takes it
        /// while the player holds this point and this point is not fully captured, the warning
        /// turns to the serialized redColor and shows.
        /// </summary>
        private void OnNextPointCaptured(Team team, ICapturableAspect capturableAspect)
        {
            if (team.Equals(PlayerTeam))
            {
                warningObjectImage.gameObject.SetActive(false);
            }
            else if (isCaptured)
            {
                if (currentPoint.ElementState != CapturableElementState.FullyCaptured)
                {
                    warningObjectImage.color = redColor;
                    warningObjectImage.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Only matters while the player's team holds this point; the warning then hides.
        /// </summary>
        private void OnNextPointLoosed(Team team)
        {
            if(isCaptured)
            {
                warningObjectImage.gameObject.SetActive(false);
            }
        }

        private void OnCurrentPointDestroy(IGameObject point)
        {
            ClearFields();
        }


        private void OnUserObjectDestroy(IGameObject gameObject)
        {
            ClearFields();
        }

        private void OnUserTeamChanged(Team team, IGameObject gameObject)
        {
            ClearFields();
        }

        /// <summary>
        /// Unsubscribes everything SetPoints subscribed on the points and clears them, so the next
        /// Update starts the lookup from the user object again. The warning image's visibility is
        /// not reset here.
        /// </summary>
        private void ClearFields()
        {
            isPointsSetted = false;
            isCaptured = false;
            userObject = null;
            if (currentPoint != null)
            {
                currentPoint.Owner.OnDestroy -= OnCurrentPointDestroy;
                currentPoint.OnCaptured -= OnCurrentPointCaptured;
                currentPoint.OnLoosed -= OnCurrentPointLoosed;
                currentPoint.OnCapturablePercentChanged -= OnCurrentPointPercentChanged;
                currentPoint = null;
            }
            if (nextPoint != null)
            {
                nextPoint.OnCaptured -= OnNextPointCaptured;
                nextPoint.OnLoosed -= OnNextPointLoosed;
                nextPoint = null;
            }
            if (previousPoint != null)
            {
                previousPoint.OnCaptured -= OnPreviousPointCaptured;
                previousPoint.OnLoosed -= OnPreviousPointLoosed;
                previousPoint = null;
            }
            blueTeamImage.gameObject.SetActive(false);
            yellowTeamImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns the capturable aspect of the first object built from this config, or null if no
        /// such object exists yet. An object without the aspect logs an error and disables this
        /// component, which stops the per-frame retries.
        /// </summary>
        private ICapturableAspect FindPoint(GameObjectConfig pointConfig)
        {
            var obj = Core.Client.Game.Data.ModeData.ObjectsContainer.GetFirstObjectByConfig(pointConfig);
            if (obj != null)
            {
                var aspect = obj.GetActiveAspect<ICapturableAspect>();
                if (aspect == null)
                {
                    UnityEngine.Debug.LogError("Wtf! Finding point are null!!!");
                    enabled = false;
                    return null;
                }
                return aspect;
            }
            return null;
        }
    }

    /// <summary>
    /// Pairs a neighbouring point's config with the team for which it applies.
    /// </summary>
    [Serializable]
    public class UIPointWithTeam
    {
        [SerializeField] public GameObjectConfig PointConfig;
        [SerializeField] public Team Team;
    }
}

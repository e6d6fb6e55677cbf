/*
 * Drives one capture-point marker in the progress strip. Each LateUpdate it reads the local
 * player's team and the capture points of its left and right neighbour markers. From these it
 * decides whether this point is locked, whether it is active for capture, and what state the link
 * to the right is in. It pushes those values to the Animator and to the matching status bar. It
 * then colours the point, its progress fill and the right-hand line and arrow from the inspector
 * colours, swapping the ally and enemy pairs by team. Until Init supplies a point, every update
 * returns without changing anything.
 */
using System;
using Core;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.GameObjects;
using Assets.Scripts.UI.Healthbars;
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;

namespace Assets.Scripts.UI.Progress
{
    public class UICapturePointMarker : MonoBehaviour
    {
        [SerializeField]
        protected Image progressImage;
        [SerializeField]
        protected Image pointImage;
        [SerializeField]
        protected Image lineImage;
        [SerializeField]
        protected Image arrowImage;

        /// <summary>
        /// Inspector colours. The T0 pair is the ally pair when the local player is on Team0 and
        /// the enemy pair otherwise. colorPointLock is the neutral, locked look.
        /// </summary>
        [SerializeField]
        protected Color colorPointLock;
        [SerializeField]
        protected Color colorPointT0;
        [SerializeField]
        protected Color colorPointBackT0;
        [SerializeField]
        protected Color colorPointT1;
        [SerializeField]
        protected Color colorPointBackT1;

        /// <summary>
        /// Neighbours in strip order, linked by the code that creates the markers. They are null at
        /// either end of the strip, and the methods here treat a null neighbour as absent.
        /// </summary>
        public UICapturePointMarker leftMarker { get; set; }
        public UICapturePointMarker rightMarker { get; set; }
        public CapturablePointAspect CapturePoint;

        /// <summary>
        /// Animator parameter ids are hashed once per class so UpdateVisual can set them without
        /// string lookups each frame.
        /// </summary>
        protected static int ANIMATOR_IS_ACTIVE = Animator.StringToHash("IsActive");
        protected static int ANIMATOR_IS_LOCK = Animator.StringToHash("IsLock");
        protected static int ANIMATOR_RIGHT = Animator.StringToHash("Right");

        private Animator animator;
        /// <summary>
        /// Parameters last sent to the animator. This starts as the default (false, false, 0), so
        /// computed parameters equal to that default are only sent when forced or while the line
        /// image is inactive.
        /// </summary>
        private AnimationParameters lastAnimationParams;

        /// <summary>
        /// Value snapshot of the three animator parameters. Equals compares all three fields so
        /// UpdateVisual can skip redundant animator calls.
        /// </summary>
        protected struct AnimationParameters
        {
            public bool isActive;
            public bool isLock;
            public int right;

            public override bool Equals(object ob)
            {
                if (ob is AnimationParameters)
                {
                    var p = (AnimationParameters)ob;
                    return isActive == p.isActive && isLock == p.isLock && right == p.right;
                }
                return false;
            }
        }

        protected void Awake()
        {
            // Expects an Animator on the same GameObject; UpdateVisual calls it without a null
            // check.
            animator = GetComponent<Animator>();
        }

        protected void LateUpdate()
        {
            UpdateVisual();
        }

        /// <summary>
        /// Until this runs, CapturePoint is null and UpdateVisual returns early each frame.
        /// </summary>
        public void Init(CapturablePointAspect cp)
        {
            CapturePoint = cp;
        }

        private bool IsCapturedByTeam(CapturablePointAspect point, Team team)
        {
            return point.IsCaptured && point.PointTeam.Equals(team);
        }

        /// <summary>
        /// True when the team can start capturing this point: it is the point's default team, it
        /// currently holds the point, or it has captured either neighbour. A null point is logged
        /// and yields false, and null neighbours are ignored.
        /// </summary>
        private bool IsCanCapturedByTeam(CapturablePointAspect point, CapturablePointAspect leftPoint, CapturablePointAspect rightPoint, Team team)
        {
            if (point == null)
            {
                Debug.LogError("Point are null!!!");
                return false;
            }
            if (point.DefaultTeam.Equals(team)) return true;
            if (point.PointTeam.Equals(team)) return true;
            if (leftPoint != null && IsCapturedByTeam(leftPoint, team)) return true;
            if (rightPoint != null && IsCapturedByTeam(rightPoint, team)) return true;
            return false;
        }

        /// <summary>
        /// Maps the two teams to 0 and 1 and any other value to -1. Callers test for the opposite
        /// team with 1 - id: a local Team1 gives 1 - 1 = 0, matching a point held by Team0, while
        /// an id of -1 gives 2, which no returned id ever equals.
        /// </summary>
        private int GetTeamId(Team team)
        {
            switch (team)
            {
                case Team.Team0:
                    return 0;
                case Team.Team1:
                    return 1;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Recomputes all state from scratch on each call. The force flag pushes the animator
        /// parameters even when they are unchanged. Any exception is logged instead of escaping
        /// LateUpdate.
        /// </summary>
        private void UpdateVisual(bool force = false)
        {
            try
            {
                var player = Core.Client.Game.Data.Users.GetCurrent();
                // Nothing is shown until there is a point with a configured owner and a current
                // user.
                if (CapturePoint == null || CapturePoint.Owner == null || CapturePoint.Owner.GameObjectConfig == null || player == null) return;
                var team = player.InGameUserModel.Team;

                var parameters = new AnimationParameters();

                // True when the right-hand neighbour's point is already captured by the local
                // player's team. This both locks this point and suppresses its active state.
                var isCapturedByEnemy = rightMarker != null && IsCapturedByTeam(rightMarker.CapturePoint, team);
                var isCanCapturedByAlly = IsCanCapturedByTeam(CapturePoint, leftMarker?.CapturePoint, rightMarker?.CapturePoint, team);

                var statusBar = Scripts.UI.Patterns.SingletonMonobehaviour<UI.Common.UIBattleManager>.Instance.StatusBarManager.GetCapturablePointStatusBar(CapturePoint);

                // Lock point (line + empty pointer)
                var isLocked = !isCanCapturedByAlly || isCapturedByEnemy;
                parameters.isLock = isLocked;
                // The status bar for this point, when one exists, mirrors the lock state.
                if (statusBar != null) statusBar.IsForceLocked = isLocked;

                // Captured capture point (Right green)
                if (isCanCapturedByAlly && !IsCapturedByTeam(CapturePoint, team) && !isCapturedByEnemy)
                {
                    parameters.isActive = true;
                }
                else
                {
                    parameters.isActive = false;
                }

                // Captured right point (Right line).
                parameters.right = 0;
                if (rightMarker != null)
                {
                    var rCaptured = rightMarker.CapturePoint.IsCaptured;
                    var rCanCaptured = IsCanCapturedByTeam(rightMarker.CapturePoint, rightMarker.leftMarker?.CapturePoint, rightMarker.rightMarker?.CapturePoint, team);
                    if (rCanCaptured && !isCapturedByEnemy)
                    {
                        parameters.right = 3;
                    }
                    else if (rCaptured)
                    {
                        parameters.right = 2;
                    }
                    else
                    {
                        parameters.right = 1;
                    }
                }


                // Animator values are sent only on change, on force, or while the line image is
                // not active and enabled, so a reactivated marker gets its values again.
                if (force || !parameters.Equals(lastAnimationParams) || !lineImage.IsActive())
                {
                    animator.SetBool(ANIMATOR_IS_ACTIVE, parameters.isActive);
                    animator.SetBool(ANIMATOR_IS_LOCK, parameters.isLock);
                    animator.SetInteger(ANIMATOR_RIGHT, parameters.right);
                    lastAnimationParams = parameters;
                }


                // Color settings.
                var isDefaultTeam = team.Equals(Team.Team0);
                var colorAlly = isDefaultTeam ? colorPointT0 : colorPointT1;
                var colorAllyBack = isDefaultTeam ? colorPointBackT0 : colorPointBackT1;
                var colorEnemy = isDefaultTeam ? colorPointT1 : colorPointT0;
                var colorEnemyBack = isDefaultTeam ? colorPointBackT1 : colorPointBackT0;

                // Points.
                if (parameters.isActive)
                {
                    // An active point held by the opposing team shows enemy colours. Otherwise,
                    // including a neutral point, ally colours are used.
                    if (GetTeamId(CapturePoint.PointTeam) == (1 - GetTeamId(team)))
                    {
                        progressImage.color = colorEnemy;
                        pointImage.color = colorEnemyBack;
                    }
                    else
                    { // Capturing by ally.
                        progressImage.color = colorAlly;
                        pointImage.color = colorAllyBack;
                    }
                }
                else if (IsCapturedByTeam(CapturePoint, team))
                {
                    progressImage.color = colorAlly;
                    pointImage.color = CapturePoint.ElementState.Equals(Core.Shared.GameLogic.Aspects.CaptureAspects.CapturableElementState.FullyCaptured) ? colorAlly : colorAllyBack;
                }
                else if (GetTeamId(CapturePoint.PointTeam) == (1 - GetTeamId(team)))
                {
                    progressImage.color = colorEnemy;
                    pointImage.color = CapturePoint.ElementState.Equals(Core.Shared.GameLogic.Aspects.CaptureAspects.CapturableElementState.FullyCaptured) ? colorEnemy : colorPointLock;
                }
                else
                {
                    progressImage.color = colorPointLock;
                    pointImage.color = colorPointLock;
                }

                // Line and arrow.
                if (rightMarker != null)
                {
                    if (parameters.right == 3)
                    {
                        lineImage.color = arrowImage.color = colorAlly;
                    }
                    else if (IsCapturedByTeam(rightMarker.CapturePoint, team))
                    {
                        lineImage.color = arrowImage.color = colorAlly;
                    }
                    else if (GetTeamId(rightMarker.CapturePoint.PointTeam) == (1 - GetTeamId(team)))
                    {
                        lineImage.color = arrowImage.color = colorEnemy;
                    }
                    else
                    {
                        lineImage.color = arrowImage.color = colorPointLock;
                    }
                }

                // The fill is empty for a locked point or one whose team has no id (-1); otherwise
                // it shows the point's capture percent.
                progressImage.fillAmount = CapturePoint.IsLocked || GetTeamId(CapturePoint.PointTeam) < 0 ? 0f : CapturePoint.GetCapturePercent;
            } catch (Exception exc)
            {
                Debug.LogError("Error while update. " + exc);
            }
        }
    }
}

/*
 * Moves a tutorial unit by setting its Rigidbody velocity every physics step. Direction comes from
 * the movement joystick when the config marks the unit as the user's, or from an optional nav-mesh
 * helper once SetDestination is called. Joystick down and up toggle IsMoving. FixedUpdate eases
 * speed toward MaxSpeed while moving and toward zero otherwise, so velocity is always current
 * speed times MovementDirection.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.GameLogic.Behaviours;
using Core.UI.SlotsElements;
using UnityEngine;
using UnityEngine.Networking;
using ClientSideTutorials.Scripts.Tutorial.Elements;

namespace ClientSideTutorials.Aspects
{
    public class TutorialMovableAspect : Core.GameLogic.Aspects.BaseAspect, Core.Shared.GameLogic.Aspects.IMovableAspect
    {
        private Rigidbody rigidBody;
        private float currentSpeed;

        private Core.Shared.GameLogic.Aspects.NavMeshMoveHelper navMeshHelper;

        private bool forbidToMove;

        public bool MoveToPoint;

        public Vector3 MovementDirection { get; private set; }
        private TutorialMovableAspectConfig Config => GetConfig<TutorialMovableAspectConfig>();

        public bool IsMoving { get; set; }

        /// <summary>
        /// Fetched from the owner on first use and cached. While no Rigidbody is found, it is
        /// looked up again on each access.
        /// </summary>
        private Rigidbody RigidBody => rigidBody != null ? rigidBody : (rigidBody = Owner.gameObject.GetComponent<Rigidbody>());

        /// <summary>
        /// Setting true stops the body at once. FixedUpdate then returns early, so nothing restarts
        /// it until this is cleared.
        /// </summary>
        public bool ForbidToMove
        {
            get
            {
                return forbidToMove;
            }
            set
            {
                forbidToMove = value;

                if (forbidToMove)
                {
                    RigidBody.velocity = Vector3.zero;
                }
            }
        }

        public override void AllAspectsStarted()
        {
            if (Config.IsBelongsToUser)
            {
                TutorialControlHandler.Instance.MovementJoystick.Subscribe(JoysticksType.MovementJoystick, OnJoystickDownMethod, OnJoystickUpMethod, OnJoystickMoveMethod);
            }

            // The helper is built only once and only when the config asks for it. Without it,
            // SetDestination just sets MoveToPoint.
            if (navMeshHelper == null)
            {
                if (Config.InitializeNavmeshHelper)
                {
                    navMeshHelper = new Core.Shared.GameLogic.Aspects.NavMeshMoveHelper();
                    navMeshHelper.Initialize(Owner, null);
                    // Path directions from the helper are applied only while IsMoving is true.
                    navMeshHelper.OnChangeMovementDirection += direction =>
                    {
                        if (IsMoving)
                        {
                            MovementDirection = direction;
                        }
                    };
                }
            }
        }

        /// <summary>
        /// Stored as given, so the vector's length scales the velocity in FixedUpdate.
        /// </summary>
        private void OnJoystickMoveMethod(Vector3 direction)
        {
            MovementDirection = direction;
        }

        private void OnJoystickDownMethod()
        {
            IsMoving = true;
            OnChangeMoving?.Invoke(true);
        }

        private void OnJoystickUpMethod()
        {
            IsMoving = false;
            OnChangeMoving?.Invoke(false);
        }

        /// <summary>
        /// Example at a 0.02 s step with the default coefficient of 60: the lerp factor is 1.2, and
        /// Mathf.Lerp clamps it to 1. Speed therefore jumps straight to MaxSpeed, or straight to 0
        /// when stopping.
        /// </summary>
        private void FixedUpdate()
        {
            if (RigidBody == null)
                return;

            if (ForbidToMove)
                return;

            // While a destination is active and the helper exists, each step advances the path and
            // forces IsMoving to true.
            if (MoveToPoint && navMeshHelper != null)
            {
                navMeshHelper.UpdateMovement();
                IsMoving = true;
            }

            if (IsMoving)
            {
                currentSpeed = Mathf.Lerp(currentSpeed, Config.MaxSpeed, Time.fixedDeltaTime * Config.IncreaseSpeedCoefficient);
            }
            else
            {
                currentSpeed = Mathf.Lerp(currentSpeed, 0, Time.fixedDeltaTime * Config.DeacreaseSpeedCoefficient);
            }

            // Velocity is overwritten every step, so other velocity changes on the body do not
            // carry over.
            var velocity = currentSpeed * MovementDirection;

           RigidBody.velocity = velocity;
        }

        public void OnDeserialize(NetworkReader networkReader, bool isInitialState)
        {
            
        }

        public override void Release()
        {
        }

        public Action<bool> OnChangeMoving { get; set; }
        public Action OnTeleported { get; set; }
        public ComplexBoolValue IsFlyMode { get; }
        public Vector3 Destination { get; }
        public Vector3 StartingPoint { get; }
        public float Factor { get; }
        public ComplexFloatValue MoveModificator { get; }
        public ComplexBoolValue StopModificator { get; }
        public ComplexBoolValue FixedInputDirectionModificator { get; }
        public ComplexBoolValue FixedDirectionModificator { get; }
        public ComplexBoolValue IsGhost { get; }

        public void TeleportTo(Vector3 point, TeleportType teleportType)
        {
            
        }

        /// <summary>
        /// MoveToPoint is set even without a helper. In that case no path is requested.
        /// </summary>
        public void SetDestination(Vector3 newDestination, bool recalculatePath = false)
        {
            MoveToPoint = true;
            navMeshHelper?.MoveToPoint(newDestination, recalculatePath);
        }

        public void SetDestinationTarget(IGameObject targetDestination, bool recalculatePath = false)
        {
            
        }

        public void AppendPhisicForce(Vector3 force, float minimalTime = 0)
        {
            
        }

        public void AppendPhisycAffector(PhisycEffector affector)
        {
        }
    }
}

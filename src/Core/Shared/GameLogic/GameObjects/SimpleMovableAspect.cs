/*
 * Moves a unit or projectile through a queue of SimpleMovableTask legs, turning each one into an
 * UpdateOffsetter only when it becomes current. Tasks come from SetDestination and
 * SetDestinationTarget, or from the server through RpcSubmitTask. By default a new task replaces
 * the queue. Each Update first advances or dequeues the offsetter and moves the transform toward
 * its output, then applies the configured rotation. Factor reports progress across the whole
 * batch, and both IsMoving and the rotation step depend on it.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Util;
using System.Collections.Generic;
using UnityEngine.AI;
using Core.Shared.GameLogic.Aspects.Movable;
using Core.GameLogic.Aspects.Movable.Helpers;

namespace Core.Shared.GameLogic.GameObjects
{
	[NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Projectile)]
    public partial class SimpleMovableAspect : BaseSwitchableNetworkAspect, IMovableExtensionAspect
    {
		private Vector3 lastTaskTarget;
		/// <summary>
		/// A per-second rotation chosen on first use and kept until StartAspect clears it.
		/// </summary>
		private Vector3? rotationConstant;

        #region Consts

        private const float IMPULCE_TASK_MIN_SPEED = 2f;

        /// <summary>Подошва для поиска угла под которым находится поверхность подошвы относительно вервтикали</summary>
        private const float IMPULCE_TASK_FLOOR_NORMAL_DETECTOR = .5f;

        /// <summary> Время предзагрузки следующего вектора при импулсном режиме перемещения</summary>
		private const float IMPULCE_TASK_PRELOAD_TIME = 1f;

        /// <summary> Таймаут тика </summary>
        private const float IMPULCE_TASK_TICK_TIMEOUT = .05f;

        /// <summary> Минимальная возможная высота иморсеобой, под которой не учитывается высота в рассчете ImpulceMode</summary>
        private const float IMPULCE_TASK_MIN_HEIGHT = -50f;

        #endregion

        #region Fields

        private readonly Queue<SimpleMovableTask> tasks = new Queue<SimpleMovableTask>();
        private UpdateOffsetter offsetter;
        private IDisposable disp;
        /// <summary>
        /// Counts the tasks submitted since the last clear, including those already dequeued;
        /// Factor uses it as the batch size.
        /// </summary>
        private int tasksCount;
        /// <summary>
        /// Remembers which offsetter the static direction rotation was last applied for, so the
        /// rotation is applied once per leg.
        /// </summary>
        private UpdateOffsetter lastRotatedOffsetter;

        #endregion

        #region Properties

        public SimpleMovableAspectConfig Config { get { return GetConfig<SimpleMovableAspectConfig>(); } }



        public float DefaultSpeed { get { return Config.DefaultSpeed; } }

        #endregion

        public override void StartAspect()
        {
            ClearTasks();
            rotationConstant = null;
            // Starting the target at the owner's position keeps the lerp in UpdatePosition from
            // pulling the object toward the origin before any task arrives.
            lastTaskTarget = Owner.Position;
        }
        public override void Release()
        {
            if (disp == null)
                return;
            disp.Dispose();
        }

        public void ClearTasks()
        {
            tasks.Clear();
            tasksCount = 0;

            // Dropping the current offsetter makes the next Update dequeue a fresh task at once;
            // lastTaskTarget is left unchanged.
            offsetter = null;
        }
        private void Update()
		{
            UpdatePosition();
            UpdateRotation();
        }
        private void UpdatePosition()
        {
            // The next task is dequeued only when the current offsetter tests false; between legs
            // lastTaskTarget keeps its last value.
            if (offsetter)
            {
                lastTaskTarget = offsetter.Update();
            }
            else if(tasks.Count > 0)
            {
                offsetter = tasks.Dequeue().ToOffsetter();
                lastTaskTarget = offsetter.Update();
            }

            // With LerpFactor above 0 the object eases toward the target every frame, even with no
            // task: at LerpFactor 10 and a 0.02 s frame it covers 20% of the remaining gap. With 0
            // it snaps, but only while an offsetter exists.
            if (Config.LerpFactor > 0)
            {
                transform.position = Vector3.Lerp(transform.position, lastTaskTarget, Time.deltaTime * Config.LerpFactor);
            }
            else if(offsetter)
            {
                transform.position = lastTaskTarget;
            }
        }

        private void UpdateRotation()
        {
            // Rotation stops with movement unless the config asks to keep it going.
            if (!IsMoving && !Config.DoNotStopRotationAtTheEndTasks)
                return;

            if (Config.RotationType == SimpleMovableRotationType.CONSTANT || Config.RotationType == SimpleMovableRotationType.RANDOM_CONSTANT)
            {
                if (rotationConstant == null)
                {
                    // CONSTANT uses RotationValue as Euler degrees per second. RANDOM_CONSTANT
                    // takes a random vector inside the unit sphere and scales it by
                    // RotationValue's length, so its rate is at most that length.
                    rotationConstant = Config.RotationType == SimpleMovableRotationType.CONSTANT ? Config.RotationValue : UnityEngine.Random.insideUnitSphere * Config.RotationValue.magnitude;
                    Debug.Log($"Rotate vector = {rotationConstant}");
                }

                transform.Rotate(rotationConstant.Value * Time.deltaTime);
            }
            else if (Config.RotationType == SimpleMovableRotationType.BY_DIRECTION_STATIC)
            {
                if(offsetter != null && lastRotatedOffsetter != offsetter)
                {
                    // Faces along the leg once per offsetter, using RotationValue as the up vector
                    // when it is non-zero.
                    transform.rotation = Quaternion.LookRotation(offsetter.EndPoint - offsetter.BeginPoint, !Config.RotationValue.IsZero() ? Config.RotationValue : Vector3.up);
                    lastRotatedOffsetter = offsetter;
                }
            }
        }


        #region IMovableAspect

        public void SetDestination(Vector3 newDestination, bool recalculatePath = false)
        {
            SubmitTask(new SimpleMovableTask(new SimpleMovableTask.Point(newDestination)));
        }

        public void SetDestinationTarget(IGameObject targetDestination, bool recalculatePath = false)
        {
            SubmitTask(new SimpleMovableTask(new SimpleMovableTask.Point(targetDestination, SimpleMovableTask.Point.FollowType.FOLLOW)));
        }
        #endregion

        #region TODELETE

        private Vector3 Destination { get { return offsetter?.EndPoint ?? Owner.Position; } }
        /// <summary>
        /// Divides completed legs plus the current leg's progress by the batch size, with a floor
        /// of 0. With three tasks, while the first is at 0.5 the queue holds 2, giving (0.5+0)/3 ≈
        /// 0.17. While the second is at 0.5 it gives (0.5+1)/3 = 0.5. Before the first dequeue the
        /// numerator is negative, so Factor is 0.
        /// </summary>
        public float Factor { get { return Mathf.Max(0f, FactorCurrentTask + (tasksCount - 1 - tasks.Count)) / Mathf.Max(1, tasksCount); } }
        public float FactorCurrentTask { get { return offsetter?.Proccess ?? 0; } }
        /// <summary>
        /// True only strictly between 0 and 1, so it is false before the first task starts and once
        /// the batch is done.
        /// </summary>
        public bool IsMoving { get { return Factor > 0f && Factor < 1f; } }



        #endregion

        /// <summary>
        /// Unless append is set, the queue and count are reset first, so the new task replaces any
        /// leg in progress. Before queuing, AcceptedToAspect fills a missing start point and speed
        /// from this aspect.
        /// </summary>
        public void SubmitTask(SimpleMovableTask task, bool append = false)
        {
            if (!append)
            {
                ClearTasks();
            }
            task.AcceptedToAspect(this);

            tasks.Enqueue(task);
            tasksCount++;
        }

        [ClientRpc]
        public void RpcSubmitTask(SimpleMovableTask nextTask, bool append)
        {
            SubmitTask(nextTask, append);
        }

        #region IMovableExtensionAspect

        public ComplexBoolValue FixedDirectionModificator { get; private set; }

        public ComplexBoolValue IsGhost { get; private set; }

        public Vector3 MovementDirection
        {
            get
            {
                // With no current offsetter, Destination falls back to the owner's position, so
                // this yields the zero vector.
                return (Destination - Owner.Position).normalized;
            }
        }

        #endregion

        #region NOT IMPL IMovableAspect

        /// <summary>
        /// These accessors throw, as does CopyEvents, so no event copying between realizations can
        /// involve this aspect.
        /// </summary>
        public Action<bool> OnChangeMoving { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public ComplexBoolValue IsFlyMode { get => throw new NotSupportedException(); }
        public ComplexFloatValue MoveModificator { get; private set; }
        public ComplexBoolValue StopModificator { get; private set; }

        public ComplexBoolValue FixedInputDirectionModificator { get; private set; }

        public void AppendPhisicForce(Vector3 force)
        {
            NotImplementedMessage("AppendPhisicForce");
        }
        public void AppendPhisycAffector(PhisycEffector affector)
        {
            NotImplementedMessage("AppendPhisycAffector");
        }

        public void SetModeOfMovement(ModeOfMovement movementMode, Vector3 movementDirection)
        {
            NotImplementedMessage("SetModeOfMovement");
        }

        public void SetMovementDirection(Vector3 movementDirection, bool useClientPrediction = false, double time = -1)
        {
            NotImplementedMessage("SetMovementDirection");
        }
        public void AppendPhisicForce(Vector3 force, float minimalTime)
        {
            NotImplementedMessage("AppendPhisicForce");
        }
        public void TeleportTo(Vector3 point, TeleportType teleportType)
        {
            NotImplementedMessage("TeleportTo");
        }

        private void NotImplementedMessage(string name = "")
        {
            Debug.LogError($"Function ${name} not supported at {GetType().Name}");
        }

        public Action OnTeleported { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        public override void CopyEvents(IAspect oldRealization)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region Network

        /// <summary>
        /// Reads the task and then the append flag, the same order in which RpcSubmitTask's
        /// arguments are written; it refuses to run without an active client.
        /// </summary>
        protected static void InvokeRpcRpcSubmitTask(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSubmitTask called on server.");
                return;
            }
            ((SimpleMovableAspect)obj).RpcSubmitTask(Unity.GeneratedNetworkCode._ReadSimpleMovableTask_None(reader), reader.ReadBoolean());
        }

        static int kRpcRpcSubmitTask = -510017057;
        /// <summary>
        /// Registers the RPC handler under kRpcRpcSubmitTask when the type is first used, so
        /// incoming RpcSubmitTask messages reach InvokeRpcRpcSubmitTask.
        /// </summary>
        static SimpleMovableAspect()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(SimpleMovableAspect), kRpcRpcSubmitTask, InvokeRpcRpcSubmitTask);
            NetworkCRC.RegisterBehaviour("SimpleMovableAspect", 0);
        }

        #endregion Network
    }
}

/*
 * Door visual that spawns its prefabs at start. Once all aspects have started, it takes the
 * animator from the first spawned object. It then mirrors the collidable aspect's boolean state
 * into the animator parameter named in the config, applying the current state immediately. The
 * state handler is hooked before the prefab and animator checks. If those checks fail, the handler
 * stays hooked but does nothing without an animator.
 */
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.CollidableObjects;
using System;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.DoorAspects
{
    public class CollidableDoorVisualAspect : BaseVisualAspect
    {
        private CollidableDoorVisualAspectConfig Config { get { return GetConfig<CollidableDoorVisualAspectConfig>(); } }

        private Animator doorAnimator;

        public override void StartAspect()
        {
            base.StartAspect();
            CreateVisualObjects(Config.ObjectsForInstantiate);
        }

        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();
            var collidableAspect = Owner.GetActiveAspect<ICollidableObjectAspect>();
            if (collidableAspect == null)
            {
                Debug.LogErrorVisuals("Collidable door are null!");
                return;
            }
            collidableAspect.OnStateChanged += OnDoorStateChanged;
            if (CreatedObjects.Count <= 0)
            {
                Debug.LogErrorVisuals("There is no visual for object!!!");
                return;
            }
            // Only the first created object is searched for an animator.
            doorAnimator = (CreatedObjects[0] as MonoBehaviour).GetComponent<Animator>();
            if (doorAnimator == null)
            {
                Debug.LogErrorVisuals("Door animator is empty!!!");
            }
            // Syncs the animator with the door's current state instead of waiting for the first
            // change.
            OnDoorStateChanged(collidableAspect.State);
        }

        public override void Release()
        {
            base.Release();
            var collidableAspect = Owner.GetActiveAspect<ICollidableObjectAspect>();

            if (collidableAspect != null)
            {
                collidableAspect.OnStateChanged -= OnDoorStateChanged;
            }
        }

        private void OnDoorStateChanged(bool state)
        {
            // Returns when no animator was found, so state changes are ignored.
            if (ReferenceEquals(doorAnimator, null)) return;
            doorAnimator.SetBool(Config.AnimationBoolName, state);
        }
    }
}

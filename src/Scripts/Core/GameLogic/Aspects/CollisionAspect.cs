/*
 * Tracks what is currently touching this object's colliders, using both trigger and collision
 * callbacks. It keeps two sets: the plain GameObjects, and the ones that resolve to an
 * IGameObject. A collider that enters is added to the matching sets and raises the enter events.
 * Its entry is removed and the exit events raised when Unity reports the exit, when a
 * CollisionObserver on the other object sees it disabled or destroyed, or when the IGameObject
 * raises OnDestroy. Release sends exit events for everything still tracked and then empties both
 * sets.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using Shared.UnityHelpers.Collections;
using UnityEngine;

namespace Scripts.Core.GameLogic.Aspects
{
    [NetworkAspectProcessor(
        GameObjectType.Unit,
        GameObjectType.Projectile,
        GameObjectType.Tower,
        GameObjectType.Aura
    )]
    public class CollisionAspect : BaseAspect, ICollisionAspect
    {
        /// <summary>
        /// An object without an IGameObject appears only in objectsInZone, so CountOfGameObjects
        /// can be lower than CountOfObjects.
        /// </summary>
        private readonly QueuedHashSet<IGameObject> gameObjectsInZone = new QueuedHashSet<IGameObject>();
        private readonly QueuedHashSet<GameObject> objectsInZone = new QueuedHashSet<GameObject>();

        private CollisionAspectConfig Config
        {
            get { return GetConfig<CollisionAspectConfig>(); }
        }

        public Action<GameObject> OnObjectEnter { get; set; }
        public Action<GameObject> OnObjectExit { get; set; }

        public Action<IGameObject> OnGameObjectEnter { get; set; }
        public Action<IGameObject> OnGameObjectExit { get; set; }

        public int CountOfObjects
        {
            get { return objectsInZone.Count; }
        }

        public int CountOfGameObjects
        {
            get { return gameObjectsInZone.Count; }
        }

        /// <summary>
        /// Needs no setup; the sets fill from physics callbacks.
        /// </summary>
        public override void StartAspect()
        {
        }

        public override void Release()
        {
            ClearArrays();
        }

        public bool Contains(GameObject obj)
        {
            return objectsInZone.Contains(obj);
        }

        public bool Contains(IGameObject obj)
        {
            return gameObjectsInZone.Contains(obj);
        }

        public IEnumerable<GameObject> GetObjectsEnumerable()
        {
            return objectsInZone;
        }

        public IEnumerable<IGameObject> GetGameObjectsEnumerable()
        {
            return gameObjectsInZone;
        }

        #region ColliderCallBacks

        /// <summary>
        /// Unity calls these message methods by name. The collision variants pass coll.collider,
        /// which is the other object's collider.
        /// </summary>
        [UsedImplicitly]
        protected void OnTriggerEnter(Collider coll)
        {
            OnEnter(coll);
        }

        [UsedImplicitly]
        protected void OnTriggerExit(Collider coll)
        {
            OnExit(coll);
        }

        [UsedImplicitly]
        protected void OnCollisionEnter(Collision coll)
        {
            OnEnter(coll.collider);
        }

        [UsedImplicitly]
        protected void OnCollisionExit(Collision coll)
        {
            OnExit(coll.collider);
        }

        #endregion ColliderCallBacks

        /// <summary>
        /// Raises the exit events for every tracked entry before the sets are cleared, so
        /// subscribers see each departure.
        /// </summary>
        protected void ClearArrays()
        {
            foreach (var elem in gameObjectsInZone)
            {
                OnExitGameObject(elem);
            }
            foreach (var elem in objectsInZone)
            {
                OnExitObject(elem);
            }

            gameObjectsInZone.Clear();
            objectsInZone.Clear();
        }

        protected void OnEnter(Collider coll)
        {
            global::Core.Debug.LogCollisions(this.name + " Has OnEnter with: " + coll.name);
            var gameObject = coll.gameObject.GetIGameObject();

            if (gameObject != null)
            {
                OnEnterGameObject(gameObject);
            }
            // The plain GameObject is tracked even when an IGameObject was found, so a single
            // contact counts in both sets.
            OnEnterObject(coll.gameObject);
        }

        protected void OnExit(Collider coll)
        {
            var gameObject = coll.GetComponent<IGameObject>();
            if (gameObject != null)
            {
                OnExitGameObject(gameObject);
            }
            OnExitObject(coll.gameObject);
        }

        protected void OnEnterGameObject(IGameObject obj)
        {
            if (obj == null) return;

            // A repeat enter, for example from a second collider on the same object, is logged and
            // ignored, so the count stays at 1.
            if (gameObjectsInZone.Contains(obj))
            {
                global::Core.Debug.LogErrorCollisions("Мелкая дрисня - You IGameObject object already exist in collection!");
                return;
            }

            gameObjectsInZone.Add(obj);

            // Lets a destroyed object leave the zone even though Unity sends no exit callback for
            // it.
            obj.OnDestroy += OnDestroyGameObject;
            OnGameObjectEnter?.Invoke(obj);
        }

        protected void OnExitGameObject(IGameObject obj)
        {
            if (obj == null) return;
            if (gameObjectsInZone.Contains(obj) == false)
            {
                global::Core.Debug.LogErrorCollisions("Мелкая дрисня - You remove IGameObject who not exist in collection! ");
                return;
            }
            // Unsubscribes before removing the object and raising the event, so OnDestroy cannot
            // cause a second exit.
            obj.OnDestroy -= OnDestroyGameObject;

            gameObjectsInZone.Remove(obj);
            OnGameObjectExit?.Invoke(obj);
        }

        protected void OnDestroyGameObject(IGameObject obj)
        {
            OnExitGameObject(obj);
        }

        protected void OnEnterObject(GameObject obj)
        {
            // A repeat enter is only logged here, not reported as an error.
            if (objectsInZone.Contains(obj))
            {
                global::Core.Debug.LogCollisions("Мелкая дрисня - You add Collider already exist in collection!" + this.name +
                                    " collision:" + obj.name);
                return;
            }

            objectsInZone.Add(obj);

            // Attaches an observer to the other object, so disabling or destroying it counts as
            // leaving the zone.
            CollisionObserver colObserver = CollisionObserver.GetCollisionObserver(obj);
            colObserver.OnExit += OnExitColliderCallBack;

            OnObjectEnter?.Invoke(obj);
        }

        protected void OnExitObject(GameObject obj)
        {
            if (objectsInZone.Contains(obj) == false)
            {
                global::Core.Debug.LogCollisions("Мелкая дрисня - You remove Collider who not exist in collection! object: " +
                                    this.name + " collision:" + obj.name);
                return;
            }

            // Gets the observer attached on enter and detaches this aspect from it.
            CollisionObserver colObserver = CollisionObserver.GetCollisionObserver(obj);
            colObserver.OnExit -= OnExitColliderCallBack;

            objectsInZone.Remove(obj);

            OnObjectExit?.Invoke(obj);
        }

        protected void OnExitColliderCallBack(GameObject obj)
        {
            OnExitObject(obj);
        }
    }
}

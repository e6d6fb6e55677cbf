/*
 * Defines a config and an aspect that place a box collider on a child object. The aspect then uses
 * Physics.IgnoreCollision to turn collisions between that box and other game objects on or off.
 * Each object in the mode's object container is checked against ExcludingConditions when it is
 * added, and again whenever its team changes. An object that leaves the container gets its
 * collision with the box restored.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Aspects.CollidableObjects
{
    [System.Serializable]
    [CreateAssetMenu(
        fileName = "CollidableTransitiveObjectAspect",
        menuName = "Configs/AspectConfigs/CollidableConfigs/CollidableTransitiveObjectAspect"
    )]
    public class CollidableTransitiveObjectAspectConfig : AspectConfigBase<ICollidableTransitiveObjectAspect, CollidableTransitiveObjectAspect>
    {
        public Vector3 ColliderCenter;
        public Vector3 ColliderSize = Vector3.one;
        /// <summary>
        /// Set before parenting, and assigning Transform.parent keeps world pose, so SpawnPosition
        /// and SpawnRotation are world-space values.
        /// </summary>
        public Vector3 SpawnPosition;
        public Vector3 SpawnRotation;

        public string Name = "CollidableObject";
        /// <summary>
        /// If any condition matches, collisions are ignored; an empty array means no object is ever
        /// excluded.
        /// </summary>
        public ConditionConfig[] ExcludingConditions;
    }

    public class CollidableTransitiveObjectAspect : BaseNetworkAspect, ICollidableTransitiveObjectAspect
    {
        /// <summary>
        /// A child object created and owned by this aspect; Release destroys it together with its
        /// box collider.
        /// </summary>
        private GameObject collidableObject;
        private BoxCollider collision;

        private CollidableTransitiveObjectAspectConfig Config
        {
            get { return GetConfig<CollidableTransitiveObjectAspectConfig>(); }
        }

        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();

            collidableObject = new GameObject(Config.Name);
            collidableObject.transform.position = Config.SpawnPosition;
            collidableObject.transform.rotation = Quaternion.Euler(Config.SpawnRotation);
            collidableObject.transform.parent = transform;

            collision = collidableObject.AddComponent<BoxCollider>();
            collision.center = Config.ColliderCenter;
            collision.size = Config.ColliderSize;

            // Subscribes first and then visits the objects already in the container, so objects
            // present before this aspect started are handled as well.
            InGameObjectsContainer objectsContainer = Client.Game.Data.ModeData.ObjectsContainer;
            objectsContainer.OnGameObjectAdded += OnGameObjectAdded;
            objectsContainer.OnGameObjectRemoved += OnGameObjectRemoved;
            objectsContainer.ForEach(OnGameObjectAdded);
        }

        private void OnGameObjectAdded(IGameObject element)
        {
            // Objects without a team aspect are skipped entirely and keep their default collision
            // with the box.
            ITeamAspect teamAspect = element.GetActiveAspect<ITeamAspect>();
            if (teamAspect == null)
            {
                return;
            }

            // Removed again in OnGameObjectRemoved, so the handler stops firing for objects that
            // leave.
            teamAspect.OnTeamChanged += OnTeamChanged;
            SetCollisionIgnoring(element);
        }

        private void OnTeamChanged(Team team, IGameObject element)
        {
            SetCollisionIgnoring(element);
        }

        /// <summary>
        /// Only the first Collider component on the element is used. Ignoring is switched off when
        /// no condition matches, so a team change that stops matching a condition restores the
        /// collision.
        /// </summary>
        private void SetCollisionIgnoring(IGameObject element)
        {
            Collider collider = element.gameObject.GetComponent<Collider>();

            if (collider != null && collision != null)
            {
                foreach (var condition in Config.ExcludingConditions)
                {
                    // Conditions are checked in order and the first match wins.
                    if (condition.GetCondition(Owner, element) == true)
                    {
                        Physics.IgnoreCollision(collider, collision, true);
                        return;
                    }
                }

                Physics.IgnoreCollision(collider, collision, false);
            }
        }

        /// <summary>
        /// Undoes what OnGameObjectAdded set up: drops the team subscription and turns collision
        /// between the leaving object and the box back on.
        /// </summary>
        private void OnGameObjectRemoved(IGameObject networkGameObject)
        {
            if (networkGameObject.Collider != null && collision != null)
            {
                ITeamAspect teamAspect = networkGameObject.GetActiveAspect<ITeamAspect>();
                if (teamAspect != null)
                {
                    teamAspect.OnTeamChanged -= OnTeamChanged;
                }

                if (networkGameObject.Collider != null)
                {
                    Physics.IgnoreCollision(networkGameObject.Collider, collision, false);
                }
            }
        }

        /// <summary>
        /// Unsubscribes from the container before destroying the child object, so later add or
        /// remove events do not reach a null box.
        /// </summary>
        public override void Release()
        {
            InGameObjectsContainer objectsContainer = Client.Game.Data.ModeData.ObjectsContainer;
            objectsContainer.OnGameObjectAdded -= OnGameObjectAdded;
            objectsContainer.OnGameObjectRemoved -= OnGameObjectRemoved;

            Destroy(collidableObject);
            collidableObject = null;
            collision = null;
        }

        #region NetworkFields

        #region Network Implemintation

        private void UNetVersion()
        {
        }

        /// <summary>
        /// Adds no fields of its own; it returns the base class's dirty flag unchanged.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool isDirty = false;
            isDirty |= base.OnSerialize(writer, forceAll);

            return isDirty;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }

        #endregion

        #endregion

    }
}

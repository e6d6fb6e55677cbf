/*
 * Adds a Unity NavMeshObstacle component to the aspect's game object, shaped from its config, and
 * switches it on and off. StartAspect builds the obstacle, then AllAspectsStarted applies the
 * config's default state. A state change fires OnStateChanged and sets the component's enabled
 * flag, but only when the config is not networked. Release destroys the component.
 */
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using System;
using UnityEngine;
using UnityEngine.AI;

namespace Core.Shared.GameLogic.Aspects.CollidableObjects
{
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Tower, GameObjectType.Aura, GameObjectType.Projectile)]
    public class NavMeshObstacleGeneratorObjectAspect : BaseAspect, INavmeshObstacleGeneratorObjectAspect
    {
        private bool state;

        #region properties

        private NavmeshObstacleGeneratorObjectAspectConfig Config => GetConfig<NavmeshObstacleGeneratorObjectAspectConfig>();

        public bool State
        {
            get => state;
            // For a networked config the value is only stored; neither the callback nor the
            // component is touched here.
            private set
            {
                state = value;

                if (!Config.IsNetworked)
                {
                    OnStateValueChanged(value);
                }
            }
        }
        #endregion

        public NavMeshObstacle NavMeshObstacle { get; set; }

        public Action<bool> OnStateChanged { get; set; }

        public override void StartAspect()
        {
            // Null when the config's shape is neither capsule nor box; the later null checks in
            // OnStateValueChanged and Release cover that case.
            NavMeshObstacle = GenerateNavMeshObstacle();
        }

        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();

            // StartAspect has already stored the obstacle by this point, so the default state can
            // reach the component.
            SetState(Config.DefaultState);
        }

        private void OnStateValueChanged(bool value)
        {
            OnStateChanged?.Invoke(value);

            if (NavMeshObstacle != null)
            {
                NavMeshObstacle.enabled = value;
            }
        }

        public override void Release()
        {
            if (NavMeshObstacle == null)
            {
                return;
            }

            // Unity destroys the component at the end of the frame; clearing the field makes a
            // second Release return early.
            UnityEngine.Object.Destroy(NavMeshObstacle);
            NavMeshObstacle = null;
        }

        private NavMeshObstacle GenerateNavMeshObstacle()
        {
            var obstacle = gameObject.AddComponent<NavMeshObstacle>();

            switch (Config.ShapeType)
            {
                case CollidersTypes.CapsuleCollider:
                    obstacle.shape = NavMeshObstacleShape.Capsule;
                    obstacle.radius = Config.Radius;
                    obstacle.height = Config.Height;
                    break;

                // A box takes only center and size; radius and height are used for the capsule
                // case alone.
                case CollidersTypes.BoxCollider:
                    obstacle.center = Config.Center;
                    obstacle.size = Config.Size;
                    break;

                default:
                    Debug.LogError("Error while trying get navmesh obstacle! Set it correctly!");
                    return null;
            }

            // Carving is applied for either supported shape.
            obstacle.carving = Config.UseCarve;
            return obstacle;
        }

        public void SetState( bool newState )
        {
            State = newState;
        }
    }
}

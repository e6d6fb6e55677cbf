/*
 * Flies a projectile out from its owner and back again, damaging enemy-team objects it touches.
 * Initialize aims toward a found target or along the owner's facing, fixes a destination on the
 * horizontal plane at most range units away, and activates the object. Update moves it to that
 * destination and then back to the owner's current position, deactivating it on arrival.
 * OnTriggerEnter deals damage only when both sides have known, differing teams.
 */
using Core.Configs.TargetingSystem;
using Core.Shared;
using Core.Shared.TargetingSystem;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Skills
{
    public partial class TutorialBumerangBehaviour : MonoBehaviour
    {
        private bool moveToDestination;
        private IGameObject owner;
        
        [SerializeField] private float damage = 40;
        [SerializeField] private float speed = 5;
        [SerializeField] private float range = 4;
        [SerializeField] private Vector3 offset;
        private Vector3 destination;

        public bool IsEnabled { get; private set; }

        public void Initialize(IGameObject newOwner, TargetingConfig targetingConfig)
        {
            IsEnabled = true;
            transform.position = newOwner.Position + offset;
            owner = newOwner;
            moveToDestination = true;
            // Must come after owner is assigned, since GetDirection reads owner.
            Vector3 direction = GetDirection(targetingConfig);
            Vector3 distance = direction * range;
            // Flattens the offset so the outbound flight keeps the spawn height; e.g. direction
            // (0, 0.6, 0.8) with range 4 gives (0, 2.4, 3.2), flattened to (0, 0, 3.2), a shorter
            // reach than range.
            distance.y = 0;
            
            destination = transform.position + distance;
            
            gameObject.SetActive(true);
        }
        
        private Vector3 GetDirection(TargetingConfig targetingConfig)
        {
            var target = targetingConfig.FindTargetForTutorial(owner,
                owner.GetActiveAspect<IFaceDirectionAspect>().FaceDirection, targetingConfig.SearchRange.BaseValue);
            if (target != null)
            {
                return (target.Target.Position - owner.Position).normalized;
            }

            return owner.GetActiveAspect<IFaceDirectionAspect>().FaceDirection;
        }

        private void Update()
        {
            if (!IsEnabled) return;
            
            if (moveToDestination)
            {
                transform.position = Vector3.MoveTowards(transform.position, destination, Time.deltaTime * speed);
                // Within 0.1 units the outbound leg ends, and the next frame starts the return.
                if (Vector3.Distance(transform.position, destination) < 0.1f)
                    moveToDestination = false;
            }
            else
            {
                // Targets the owner's position anew each frame, so the return follows a moving
                // owner.
                transform.position = Vector3.MoveTowards(transform.position, owner.Position, Time.deltaTime * speed);
                if (Vector3.Distance(transform.position, owner.Position) < 0.1f)
                {
                    IsEnabled = false;
                    gameObject.SetActive(false);
                }
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            var otherGo = other.GetComponent<StandaloneGameObject>();
            if (otherGo == null)
                return;

            var team = owner?.GetActiveAspect<ITeamAspect>()?.Team;
            var otherTeam = otherGo?.GetActiveAspect<ITeamAspect>()?.Team;

            // Skips objects without a team aspect, objects on the owner's side, and every case
            // where the owner has no team.
            if (!team.HasValue || !otherTeam.HasValue || team.Equals(otherTeam))
                return;
            
            otherGo.GetActiveAspect<IHealthAspect>().DealDamage(damage);
        }
    }
}

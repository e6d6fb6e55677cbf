/*
 * Keeps the tutorial's live targets grouped by team. AddTarget files each object under its team
 * aspect's Team and subscribes to its destruction, and OnTargetDestroy removes it again.
 * HasTargets reports whether any neutral object remains, and Awake exposes the latest instance as
 * Instance.
 */
namespace ClientSideTutorials.Scripts.Tutorial
{
    using System.Collections.Generic;
    using Core;
    using Core.Shared.GameLogic.GameObjects;
    using UnityEngine;

    public class TutorialTargetingController : MonoBehaviour
    {

        private Dictionary<Team, List<IGameObject>> targets = new Dictionary<Team, List<IGameObject>>();

        public static TutorialTargetingController Instance { get; private set; }

        /// <summary>
        /// Returns the live dictionary itself, so callers see later changes and can also modify it.
        /// </summary>
        public Dictionary<Team, List<IGameObject>> GetTargets
        {
            get
            {
                return this.targets;
            }
        }

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Objects without a team aspect, and objects already listed, are logged and rejected
        /// before subscribing, so each listed target is subscribed exactly once.
        /// </summary>
        public void AddTarget(IGameObject target)
        {
            var team = target.GetActiveAspect<Core.Shared.GameLogic.Aspects.ITeamAspect>();
            if (team == null)
            {
                Core.Debug.LogError("Tutorials target team aspect are null!!!");
                return;
            }

            var key = team.Team;
            if (!this.targets.ContainsKey(key))
            {
                this.targets.Add(key, new List<IGameObject>() { target });
            }
            else if (!this.targets[key].Contains(target))
            {
                this.targets[key].Add(target);
            }
            else
            {
                Core.Debug.LogError("Item already exists on list");
                return;
            }

            target.OnDestroy += this.OnTargetDestroy;
        }

        private void OnTargetDestroy(IGameObject target)
        {
            var team = target.GetActiveAspect<Core.Shared.GameLogic.Aspects.ITeamAspect>();
            if (team != null && this.targets.ContainsKey(team.Team) && this.targets[team.Team].Contains(target))
            {
                this.targets[team.Team].Remove(target);
            }

            // Unsubscribes even when the object was not found under its team.
            target.OnDestroy -= this.OnTargetDestroy;
        }

        public bool HasTargets()
        {
            return this.targets.ContainsKey(Team.Neutral) && this.targets[Team.Neutral].Count > 0;
        }
    }
}

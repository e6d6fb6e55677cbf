/*
 * Keeps an object's team on the client. It starts with the config's base team, then takes values
 * from network state, and raises OnTeamChanged whenever the Team property actually changes. The
 * initial state is read as a single team byte. Later updates carry a mask byte and include a team
 * byte only when bit 0 is set. SetTeam writes the field directly and raises no event.
 */
using Core;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using System;
using UnityEngine.Networking;

namespace Scripts.Core.GameLogic.Aspects
{
    [NetworkAspectProcessor(new[] { GameObjectType.Unit, GameObjectType.Tower, GameObjectType.SceneObject, GameObjectType.Projectile, GameObjectType.Aura, GameObjectType.UserObject })]
    public class TeamAspect : BaseNetworkAspect, ITeamAspect
    {
        // global:: is needed because inside Scripts.Core the bare name Core would resolve to
        // Scripts.Core rather than the root namespace.
        private static global::Core.Shared.GameLogic.GameModes.TeamMode TeamMode => global::Core.Client.Game.Data.ModeData.TeamMode;

        private Team currentTeam;
        private byte networkMask;
        private bool isInit;
        private bool isSetted;
        const byte teamAspectBit = 1 << 0;

        private TeamAspectConfig Config => GetConfig<TeamAspectConfig>();
        public Action<Team, IGameObject> OnTeamChanged { get; set; }

        public bool IsAlly(Team team)
        {
            return TeamMode.IsAlly(Team, team);
        }

        public Team Team
        {
            get => currentTeam;
            set
            {
                if (currentTeam != value)
                {
                    currentTeam = value;
                    OnTeamChanged?.Invoke(value, Owner);
                }
            }
        }

        public override void StartAspect()
        {
            currentTeam = Config.BaseTeam;
        }
        public override void  Release()
        {
        }

        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            if (isInitialState)
            {
                // Resetting to NotSetted first guarantees a change, so OnTeamChanged fires even
                // when the received team equals the base team set in StartAspect, e.g. base Red
                // and received Red.
                Team = Team.NotSetted;

                Team = (Team)reader.ReadByte();
                isInit = true;
                isSetted = true;
            }
            else
            {
                byte serializationMask = reader.ReadByte();

                if (IsBitSerialized(teamAspectBit, serializationMask))
                {
                    Team = (Team)reader.ReadByte();
                    isSetted = true;
                }
            }
        }

        public void SetTeam(Team team)
        {
            currentTeam = team;
        }
    }
}

using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Configures;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameObjects;
using Core.GameLogic.Aspects;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Game.Tests.Match
{
    public class CastSkillsAspectTests
    {
        /// <summary>A skill state the server announces makes the skill known and tells the ability buttons.</summary>
        [Fact]
        public void SkillStateRpcCreatesTheSkillAndReportsIt()
        {
            TestWorld.Reset();
            var dash = ScriptableObject.CreateInstance<SkillWithIdConfig>();
            dash.playFabId = "Dash";
            var hero = MatchWorld.ObjectConfig("Hero", ScriptableObject.CreateInstance<CastSkillsAspectConfig>());
            MatchWorld.Enter(hero, dash);
            var go = MatchWorld.Spawn(hero, 71, 1, w =>
            {
                w.Write(1f); w.Write(1f);        // reloading and global cool-down modifiers
                w.Write(true); w.Write((byte)0); // no skills yet
            });
            var skills = go.GetComponent<CastSkillsAspect>();
            ISkill reported = null;
            SkillState reportedState = SkillState.Ready;
            skills.OnSkillStateChange += (skill, state) => { reported = skill; reportedState = state; };

            Transport.Rpc(skills, "RpcOnSkillStateChange", w => { w.Write("Dash"); w.Write((int)SkillState.InCoolDown); });

            Assert.Same(skills.GetSkill("Dash"), reported);
            Assert.Equal(SkillState.InCoolDown, reportedState);
            Assert.Equal(SkillState.InCoolDown, reported.State);
        }

        /// <summary>
        /// A unit's current skills come from its equipment, each slot as the server's state names it; a swap by
        /// RPC changes that unit's skills alone, not another unit's of the same content nor the content itself.
        /// </summary>
        [Fact]
        public void EquipmentSkillsFollowTheStateAndASwapStaysWithItsUnit()
        {
            TestWorld.Reset();
            SkillConfig Skill(string id)
            {
                var skill = ScriptableObject.CreateInstance<SkillWithIdConfig>();
                skill.playFabId = id;
                return skill;
            }
            var dash = Skill("Dash");
            var dash2 = Skill("Dash-2");
            var blink = Skill("Blink");
            var blink2 = Skill("Blink-2");
            var equipment = ScriptableObject.CreateInstance<CustomEquipmentAspectConfig>();
            equipment.Skills = new[] { dash, blink };
            var tower = MatchWorld.ObjectConfig("Tower", equipment);
            var hero = MatchWorld.ObjectConfig("Hero", ScriptableObject.CreateInstance<UserEquipmentAspectConfig>());
            MatchWorld.Enter(tower, hero, dash, dash2, blink, blink2);
            var configs = Core.SharedSingletons.ConfigsContainer;
            // The state names Dash's upgrade in the first slot and Blink in the second.
            System.Action<NetworkWriter> upgraded = w =>
            {
                w.Write(true); w.Write((byte)2); w.Write(configs.GetConfigNumber(dash2)); w.Write(configs.GetConfigNumber(blink));
            };

            var first = MatchWorld.Spawn(tower, 81, 0, upgraded).GetComponent<CustomEquipmentAspect>();
            var second = MatchWorld.Spawn(tower, 82, 0, w => w.Write(false)).GetComponent<CustomEquipmentAspect>();
            Transport.Rpc(second, "RpcChangeSkill", w => { w.Write("Blink"); w.Write("Blink-2"); });

            Assert.Equal(new[] { dash2, blink }, first.GetCurrentSkill());
            Assert.Equal(new[] { dash, blink2 }, second.GetCurrentSkill());
            Assert.Equal(new[] { dash, blink }, equipment.Skills);

            // The player's hero, equipped with Dash and Blink.
            MatchWorld.SendLoadout(new string[0], new string[0], new[] { "Dash", "Blink" });
            var me = Core.Client.Game.Data.Users.GetCurrent().InGameUserModel.UniqueId;
            Assert.Equal(new[] { dash2, blink }, MatchWorld.Spawn(hero, 83, me, upgraded).GetComponent<UserEquipmentAspect>().GetCurrentSkill());
        }
    }
}

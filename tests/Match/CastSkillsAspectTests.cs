using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Configures;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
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
            // The skill config is entered with the match so that the name Dash can be resolved
            // when the RPC arrives.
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

            // The RPC names the skill by its playFabId and sends the state as an int.
            Transport.Rpc(skills, "RpcOnSkillStateChange", w => { w.Write("Dash"); w.Write((int)SkillState.InCoolDown); });

            // The aspect started with no skills, so the first RPC naming Dash creates the skill
            // that is reported and then held.
            Assert.Same(skills.GetSkill("Dash"), reported);
            Assert.Equal(SkillState.InCoolDown, reportedState);
            Assert.Equal(SkillState.InCoolDown, reported.State);
        }
    }
}

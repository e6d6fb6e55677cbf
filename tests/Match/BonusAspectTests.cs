/*
 * Checks the client path for a heal bonus. A config carrying bonus and message aspects is
 * registered and an object is spawned from a snapshot. The mode's objects container must report
 * its active bonus aspect, and a delivered message RPC must add exactly one event text to the
 * battle HUD.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.EventText;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Match
{
    public class BonusAspectTests
    {
        /// <summary>A bonus spawned from its snapshot keeps its bonus aspect; its message RPC floats the bonus name over it.</summary>
        [Fact]
        public void BonusMessageRpcFloatsTheBonusNameInTheBattleHud()
        {
            TestWorld.Reset();
            var bonus = ScriptableObject.CreateInstance<BonusAspectConfig>();
            bonus.BonusType = InGameBonusType.Heal;
            var message = ScriptableObject.CreateInstance<BonusMessageAspectConfig>();
            message.LocalizationNameBonus = "bonus_heal";
            var config = MatchWorld.ObjectConfig("HealBonus", bonus, message);
            MatchWorld.Enter(config);
            var mode = Core.Client.Game.Data.ModeData;

            // The whole spawn state for both aspects is a single false.
            var go = MatchWorld.Spawn(config, 61, 0, w => w.Write(false));
            Assert.IsType<BaseBonusAspect>(mode.ObjectsContainer.GetObject(61).GetActiveAspect<IBonusAspect>());

            Transport.Rpc(go.GetComponent<BonusMessageAspect>(), "RpcBonusMessage", null);

            var shown = Assert.Single(UIBattleManager.Instance.TextManager.GetComponentsInChildren<UIEventText>());
            // The label is read by field name and must show the key itself, as set on the message
            // config.
            Assert.Equal("bonus_heal", ((Text)TestWorld.Get(shown, "label")).text);
        }
    }
}

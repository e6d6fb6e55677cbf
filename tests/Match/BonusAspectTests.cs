using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.EventText;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameModes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Match
{
    public class BonusAspectTests
    {
        private static UIEventText EventTextPrefab(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            var label = go.AddComponent<Text>();
            var text = go.AddComponent<UIEventText>();
            TestWorld.Set(text, "label", label);
            return text;
        }

        /// <summary>E11: a bonus spawned from its snapshot keeps its bonus aspect; its message RPC floats the bonus name over it.</summary>
        [Fact]
        public void BonusMessageRpcFloatsTheBonusNameInTheBattleHud()
        {
            TestWorld.Reset();
            var mode = MatchWorld.Mode<DeathMatchMode>();
            var bonus = ScriptableObject.CreateInstance<BonusAspectConfig>();
            bonus.BonusType = InGameBonusType.Heal;
            var message = ScriptableObject.CreateInstance<BonusMessageAspectConfig>();
            message.LocalizationNameBonus = "bonus_heal";
            var config = MatchWorld.ObjectConfig("HealBonus", bonus, message);
            MatchWorld.Configs(config);

            // The battle HUD: a canvas with the manager and its text manager, as the battle scene holds it.
            var hud = new GameObject("BattleHud");
            hud.AddComponent<RectTransform>();
            hud.SetActive(false);
            var battle = hud.AddComponent<UIBattleManager>();
            var texts = new GameObject("Texts");
            texts.transform.SetParent(hud.transform, false);
            var textManager = texts.AddComponent<UITextManager>();
            TestWorld.Set(textManager, "textPrefab", EventTextPrefab("EventText"));
            TestWorld.Set(textManager, "textPicPrefab", EventTextPrefab("EventTextPic"));
            TestWorld.Set(textManager, "bonusInfoTextSettings", new UITextSettings());
            TestWorld.Set(textManager, "collectWaterMessageSettings", new UITextSettings());
            TestWorld.Set(textManager, "canvas", hud.GetComponent<Canvas>());
            TestWorld.Set(battle, "textManager", textManager);
            hud.SetActive(true);
            GameState.OnStartGame();

            var go = MatchWorld.Spawn(config, 61, 0, w => w.Write(false));
            Assert.IsType<BaseBonusAspect>(mode.ObjectsContainer.GetObject(61).GetActiveAspect<IBonusAspect>());

            Transport.Rpc(go.GetComponent<BonusMessageAspect>(), "RpcBonusMessage", null);

            var shown = Assert.Single(texts.GetComponentsInChildren<UIEventText>());
            Assert.Equal("bonus_heal", shown.GetComponent<Text>().text);
        }
    }
}

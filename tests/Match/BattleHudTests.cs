using System.Collections.Generic;
using Core;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.CollidableObjects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.ControlAspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests.Match
{
    public class BattleHudTests
    {
        private readonly ITestOutputHelper output;

        public BattleHudTests(ITestOutputHelper output)
        {
            this.output = output;
        }

        [Fact]
        public void Explore()
        {
            TestWorld.Reset();
            var log = new List<string>();
            Application.logMessageReceived += (t, s, type) => { if (type == LogType.Exception || type == LogType.Error) log.Add(type + ": " + t + "\n" + s); };
            var dash = ScriptableObject.CreateInstance<SkillWithIdConfig>();
            dash.playFabId = "Dash";
            var buyTower = ScriptableObject.CreateInstance<SkillWithIdConfig>();
            buyTower.playFabId = "BuyTower";
            var tesla = MatchWorld.ObjectConfig("Tesla");
            tesla.playFabId = "Type_Tesla";
            var area = MatchWorld.ObjectConfig("Area", ScriptableObject.CreateInstance<TeamAspectConfig>(), ScriptableObject.CreateInstance<Core.Aspects.Configs.CaptureConfigs.Towers.BuildableTowersAreaAspectConfig>());
            area.GameObjectType = GameObjectType.SceneObject;
            MatchWorld.Prefab(area).AddComponent<BoxCollider>().size = new Vector3(10, 1, 10);
            MatchWorld.Prefab(area).AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Area"));
            var player = MatchWorld.ObjectConfig("Player", ScriptableObject.CreateInstance<PlayerControlAspectConfig>(), ScriptableObject.CreateInstance<UserUnitRespawnControlConfig>(), ScriptableObject.CreateInstance<InGameMessagesControlAspectConfig>());
            player.GameObjectType = GameObjectType.UserObject;
            TestWorld.Set(player, "ClientAspectsConfigs", new[] { new AspectsConfigContainer { IsStarted = true, AspectConfig = ScriptableObject.CreateInstance<UserUIAspectConfig>() } });
            var body = ScriptableObject.CreateInstance<CollidableObjectAspectConfig>();
            body.IsNeedUseRigidbody = true;
            var hero = MatchWorld.ObjectConfig("Hero", body, ScriptableObject.CreateInstance<ClassicMovableAspectConfig>(), ScriptableObject.CreateInstance<UserUnitControlAspectConfig>(), ScriptableObject.CreateInstance<UserEquipmentAspectConfig>());
            hero.GameObjectType = GameObjectType.Unit;
            MatchWorld.Enter(player, hero, dash, buyTower, tesla, area);
            var commands = new List<int>();
            NetworkServer.RegisterHandler(MsgType.Command, message => commands.Add((int)message.reader.ReadPackedUInt32()));
            MatchWorld.SendLoadout(new[] { "Gun-Sword" }, new[] { "Type_Tesla" }, new[] { "Dash" });
            log.Add("---- entered");
            var me = Client.Game.Data.Users.GetCurrent().InGameUserModel;
            var user = MatchWorld.Spawn(player, 41, me.UniqueId, w =>
            {
                w.Write(false); w.Write(false);
                w.Write(true); w.Write("Hero"); w.Write(0);
                w.Write(false); w.Write(false); w.Write(0f);
                w.Write(false);
            });
            log.Add("---- user spawned");
            MatchWorld.Own(user);
            log.Add("---- owned");
            var unit = MatchWorld.Spawn(hero, 42, me.UniqueId, w =>
            {
                w.Write(true); w.Write(false); w.Write(0.5f);
                w.Write(false);
                w.Write(false); w.Write(false); w.Write(false); w.Write(false); w.Write(false);
                w.Write((short)0); w.Write(Vector3.zero); w.Write(0f);
                w.Write(4f); w.Write(0f);
                w.Write(false);
                w.Write(false);
                w.Write(false);
            });
            log.Add("---- hero spawned");
            Transport.Rpc(user.GetComponent<UserUnitRespawnControlAspect>(), "RpcSetUnitNetworkId", w => w.WritePackedUInt32(42));
            log.Add("---- unit named");
            FrameLoop.Run(30);
            log.Add("---- ran");
            var mode = Client.Game.Data.ModeData;
            var me2 = Client.Game.Data.Users.GetCurrent().InGameUserModel;
            var place = MatchWorld.Spawn(area, 60, 0, w => { w.Write(true); w.Write((byte)me2.Team); w.Write(true); w.Write((byte)0); });
            place.transform.position = new Vector3(0, 0, 20);
            log.Add("area at " + place.transform.position + " cam " + Camera.main.transform.position + " fwd " + Camera.main.transform.forward);
            var areaAspect = place.GetComponent<Core.Shared.GameLogic.Aspects.BuildableObjects.Towers.BuildableTowersAreaAspect>();
            mode.BuildableAreasController.CreatableAreas.Add(areaAspect);
            log.Add("slots: " + string.Join(",", Client.Game.UI.SlotsElementsManager.GetButtonsSlotsByType(Core.UI.SlotsElements.SlotsButtonsType.Weapon).Count, Client.Game.UI.SlotsElementsManager.GetButtonsSlotsByType(Core.UI.SlotsElements.SlotsButtonsType.Abilities).Count, Client.Game.UI.SlotsElementsManager.GetButtonsSlotsByType(Core.UI.SlotsElements.SlotsButtonsType.Towers).Count));
            log.Add("stick: " + Client.Game.UI.SlotsElementsManager.GetJoystickByType(Core.UI.SlotsElements.JoysticksType.MovementJoystick));
            var tower = Object.FindObjectOfType<Assets.Scripts.UI.Towers.UITowerButton>();
            log.Add("tower button: " + tower);
            var screen = Camera.main.WorldToScreenPoint(place.transform.position);
            TouchScreen.Touches = new[] { new Touch { fingerId = 3, position = screen } };
            tower.OnDrag(new UnityEngine.EventSystems.PointerEventData(null) { position = screen });
            FrameLoop.Run(2);
            TouchScreen.Touches = new Touch[0];
            tower.OnEndDrag(new UnityEngine.EventSystems.PointerEventData(null) { position = screen });
            FrameLoop.Run(2);
            log.Add("commands: " + string.Join(",", commands));
            foreach (var l in log) output.WriteLine(l);
        }
    }
}

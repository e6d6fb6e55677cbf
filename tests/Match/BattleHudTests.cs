using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.UI.Abilities;
using Assets.Scripts.UI.Chat;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.MiniMap.Indicators;
using Assets.Scripts.UI.Towers;
using Assets.Scripts.UI.Weapons;
using Core;
using Core.Aspects.Configs.CaptureConfigs.Towers;
using Core.GameLogic.Aspects;
using Core.GameLogic.InGameMessages;
using Core.MinimapPing;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.BuildableObjects.Towers;
using Core.Shared.GameLogic.Aspects.CollidableObjects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.ControlAspects;
using Core.Shared.GameLogic.Aspects.Visual;
using Core.Shared.GameLogic.GameObjects;
using Core.UI.SlotsElements;
using InGameTutorialsAssistants.SticksAssistants;
using Shared.UnityHelpers.NetworkExtension;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using Xunit;

namespace Game.Tests.Match
{
    /// <summary>
    /// The battle HUD that the start makes, used as a player uses it in a water defence match: the
    /// sticks, the loadout's buttons, tower drag, respawn, the minimap and pings, emoticons, the water
    /// bars and the stick hints.
    /// </summary>
    public class BattleHudTests
    {
        /// <summary>
        /// The commands that the server got, by hash, with the in-match message of each message
        /// command.
        /// </summary>
        private readonly List<(int Hash, byte[] Message)> commands = new List<(int, byte[])>();

        /// <summary>
        /// The movement directions that the client sent.
        /// </summary>
        private readonly List<Vector3> directions = new List<Vector3>();

        /// <summary>
        /// The skills that the client cast, by config number.
        /// </summary>
        private readonly List<int> casts = new List<int>();

        /// <summary>
        /// The data of each cast skill, as the server reads it.
        /// </summary>
        private readonly List<Dictionary<string, object>> castData = new List<Dictionary<string, object>>();

        /// <summary>
        /// The heroes that the server asked to switch to.
        /// </summary>
        private readonly List<string> switches = new List<string>();

        /// <summary>
        /// The player's heroes in the match, the first one selected.
        /// </summary>
        private string[] heroes = { "Hero" };

        private GameObjectConfig heroConfig;

        private GameObject hero;

        private static int Hash<TAspect>(string command)
        {
            return (int)typeof(TAspect).GetField("kCmd" + command, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }

        private static GameObject Hud => UIBattleManager.Instance.gameObject;

        /// <summary>
        /// The player in a water defence match, with the game's content: the user object (control,
        /// respawn, in-match messages, team and the HUD's aspect) that the server makes this client's,
        /// and its hero "Hero" (body, movement, unit control, equipment and a minimap marker) whose
        /// loadout is a sword, a Tesla tower and Dash; plus the given content. The hero arrives
        /// unless the user joins respawning (3 s left). The server takes the client's commands.
        /// </summary>
        private GameObject Play(bool respawning, params ScriptableObject[] content)
        {
            var dash = ScriptableObject.CreateInstance<SkillWithIdConfig>();
            dash.playFabId = "Dash";
            var tesla = MatchWorld.ObjectConfig("Tesla");
            tesla.playFabId = "Type_Tesla";
            var user = MatchWorld.ObjectConfig("Player", ScriptableObject.CreateInstance<PlayerControlAspectConfig>(), ScriptableObject.CreateInstance<UserUnitRespawnControlConfig>(), ScriptableObject.CreateInstance<InGameMessagesControlAspectConfig>(), ScriptableObject.CreateInstance<TeamAspectConfig>());
            user.GameObjectType = GameObjectType.UserObject;
            TestWorld.Set(user, "ClientAspectsConfigs", new[] { new AspectsConfigContainer { IsStarted = true, AspectConfig = ScriptableObject.CreateInstance<UserUIAspectConfig>() } });
            var body = ScriptableObject.CreateInstance<CollidableObjectAspectConfig>();
            body.IsNeedUseRigidbody = true;
            heroConfig = MatchWorld.ObjectConfig("Hero", body, ScriptableObject.CreateInstance<ClassicMovableAspectConfig>(), ScriptableObject.CreateInstance<UserUnitControlAspectConfig>(), ScriptableObject.CreateInstance<UserEquipmentAspectConfig>());
            heroConfig.GameObjectType = GameObjectType.Unit;
            // The marker's art: its content under a canvas group, a prefab kept out of the scenes.
            var marker = new GameObject("HeroMarker", typeof(RectTransform));
            marker.SetActive(false);
            Object.DontDestroyOnLoad(marker);
            marker.AddComponent<CanvasGroup>();
            var markerView = marker.AddComponent<UIMiniMapIndicator>();
            var markerContent = new GameObject("Content");
            markerContent.transform.SetParent(marker.transform);
            TestWorld.Set(markerView, "content", markerContent);
            TestWorld.Set(markerView, "contentCanvas", marker.GetComponent<CanvasGroup>());
            var markerConfig = ScriptableObject.CreateInstance<MinimapIndicatorAspectConfig>();
            markerConfig.indicatorPrefab = markerView;
            TestWorld.Set(heroConfig, "ClientAspectsConfigs", new[] { new AspectsConfigContainer { IsStarted = true, AspectConfig = markerConfig } });

            MatchWorld.Enter(content.Concat(new ScriptableObject[] { user, heroConfig, dash, tesla }).ToArray());
            NetworkServer.RegisterHandler(MsgType.Command, message =>
            {
                var hash = (int)message.reader.ReadPackedUInt32();
                message.reader.ReadNetworkId();
                commands.Add((hash, hash == Hash<InGameMessagesControlAspect>("CmdSendMessageToServer") ? message.reader.ReadBytesAndSize() : null));
                if (hash == Hash<PlayerControlAspect>("CmdSyncMovementDirection"))
                {
                    directions.Add(((int)message.reader.ReadPackedUInt32()).DecodeDirectionVectorXZ());
                }
                if (hash == Hash<PlayerControlAspect>("CmdCastSkill"))
                {
                    casts.Add((int)message.reader.ReadPackedUInt32());
                    castData.Add(BinaryFormatHelper.FromByteArrayToDictionary(message.reader.ReadBytesAndSize()));
                }
                if (hash == Hash<UserUnitRespawnControlAspect>("CmdChangeCharacter"))
                {
                    switches.Add(message.reader.ReadString());
                }
            });
            MatchWorld.SendLoadout(new[] { "Gun-Sword" }, new[] { "Type_Tesla" }, new[] { "Dash" }, heroes);
            var me = Client.Game.Data.Users.GetCurrent().InGameUserModel;
            var userObject = MatchWorld.Spawn(user, 41, me.UniqueId, w =>
            {
                w.Write(false); w.Write(false);                                  // control: not stunned
                w.Write(true); w.Write("Hero"); w.Write(0); w.Write(false);     // respawn: the hero, no deadlines, no unit yet
                w.Write(respawning); w.Write(respawning ? 3f : 0f);
                w.Write(false);                                                  // messages
                w.Write(true); w.Write((byte)me.Team);                          // team
            });
            MatchWorld.Own(userObject);
            if (!respawning)
            {
                Arrive(userObject);
            }
            return userObject;
        }

        /// <summary>
        /// The server spawns the player's hero, standing, and names it the user's unit.
        /// </summary>
        private void Arrive(GameObject userObject)
        {
            hero = MatchWorld.Spawn(heroConfig, 42, Client.Game.Data.Users.GetCurrent().InGameUserModel.UniqueId, w =>
            {
                w.Write(true); w.Write(false); w.Write(0.5f);                    // body
                w.Write(false);
                w.Write(false); w.Write(false); w.Write(false); w.Write(false); w.Write(false);
                w.Write((short)0); w.Write(Vector3.zero); w.Write(0f);         // movement: standing
                w.Write(4f); w.Write(0f);
                w.Write(false);
                w.Write(false);                                                  // unit control
                w.Write(false);                                                  // equipment
            });
            Transport.Rpc(userObject.GetComponent<UserUnitRespawnControlAspect>(), "RpcSetUnitNetworkId", w => w.WritePackedUInt32(42));
            FrameLoop.Run(5);
        }

        private static GameObject Stick(string name)
        {
            return Hud.transform.Find(name).gameObject;
        }

        /// <summary>The hero moves the way its move stick is dragged, and fires while its attack stick is held.</summary>
        [Fact]
        public void TheHeroMovesByItsMoveStickAndFiresByItsAttackStick()
        {
            TestWorld.Reset();
            Play(false);
            var move = Stick("movementJoystick");
            var right = new Vector2(100, 0);

            MatchWorld.Touch<IPointerDownHandler>(move, right, (handler, data) => handler.OnPointerDown(data));
            MatchWorld.Touch<IDragHandler>(move, right, (handler, data) => handler.OnDrag(data));
            FrameLoop.Run(3);

            // Dragged to the right of the screen: the hero goes to the camera's right.
            Assert.Contains(commands, c => c.Hash == Hash<PlayerControlAspect>("CmdSetMoveInput"));
            Assert.Equal(1f, Vector3.Dot(directions[directions.Count - 1], Camera.main.transform.right), 2);

            var fire = Stick("attackJoystick");
            commands.Clear();
            MatchWorld.Touch<IPointerDownHandler>(fire, new Vector2(0, 100), (handler, data) => handler.OnPointerDown(data));
            MatchWorld.Touch<IDragHandler>(fire, new Vector2(0, 100), (handler, data) => handler.OnDrag(data));
            FrameLoop.Run(5);
            MatchWorld.Touch<IPointerUpHandler>(fire, new Vector2(0, 100), (handler, data) => handler.OnPointerUp(data));

            Assert.Equal(2, commands.Count(c => c.Hash == Hash<PlayerControlAspect>("CmdSetFireInput")));
            Assert.Contains(commands, c => c.Hash == Hash<PlayerControlAspect>("CmdSyncFireDirection"));
        }

        /// <summary>The loadout's weapon, tower and ability get their buttons in the HUD's slots; a press on Dash casts it at the server.</summary>
        [Fact]
        public void TheLoadoutGetsItsButtonsAndADashPressCastsIt()
        {
            TestWorld.Reset();
            Play(false);

            Assert.Equal("Gun-Sword", Assert.Single(Hud.GetComponentsInChildren<UIWeaponButton>()).WeaponId);
            Assert.Equal(Tower.Type.Type_Tesla, Assert.Single(Hud.GetComponentsInChildren<UITowerButton>()).TowerType);
            var dash = Assert.Single(Hud.GetComponentsInChildren<UIAbilityButton>(), button => button.Id == "Dash");

            MatchWorld.Touch<IPointerDownHandler>(dash.gameObject, Vector2.zero, (handler, data) => handler.OnPointerDown(data));

            Assert.Equal(new[] { SharedSingletons.ConfigsContainer.GetConfigNumber(SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>("Dash")) }, casts);
        }

        /// <summary>The Tesla dragged from its button onto a free building place of the player's team buys it there: the server is told the tower, node and area.</summary>
        [Fact]
        public void ATowerDraggedOntoABuildingPlaceIsBought()
        {
            TestWorld.Reset();
            // The level's building place: a team's area with its collider and look.
            var place = MatchWorld.ObjectConfig("Place", ScriptableObject.CreateInstance<TeamAspectConfig>(), ScriptableObject.CreateInstance<BuildableTowersAreaAspectConfig>());
            place.GameObjectType = GameObjectType.SceneObject;
            MatchWorld.Prefab(place).AddComponent<BoxCollider>().size = new Vector3(10, 1, 10);
            MatchWorld.Prefab(place).AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Place"));
            var buyTower = ScriptableObject.CreateInstance<SkillForBuyingTowersConfig>();
            buyTower.playFabId = "BuyTower";
            Play(false, place, buyTower);
            var team = Client.Game.Data.Users.GetCurrent().InGameUserModel.Team;
            var area = MatchWorld.Spawn(place, 60, 0, w => { w.Write(true); w.Write((byte)team); w.Write(true); w.Write((byte)0); }, new Vector3(0, -5, 20));
            Client.Game.Data.ModeData.BuildableAreasController.CreatableAreas.Add(area.GetComponent<BuildableTowersAreaAspect>());
            var tower = Assert.Single(Hud.GetComponentsInChildren<UITowerButton>()).gameObject;

            // A finger drags the button over the place, where the tower's ghost follows it, and lifts.
            Vector2 over = Camera.main.WorldToScreenPoint(area.transform.position);
            TouchScreen.Touches = new[] { new Touch { fingerId = 1, position = over, phase = TouchPhase.Moved } };
            MatchWorld.Touch<IDragHandler>(tower, over, (handler, data) => handler.OnDrag(data));
            FrameLoop.Run(2);
            Assert.True(RensaNor.TowersGhostHelper.Instance.TowerGhosts.Single(ghost => ghost.TowerType == Tower.Type.Type_Tesla).GhostInstance.activeSelf);
            TouchScreen.Touches = new Touch[0];
            MatchWorld.Touch<IEndDragHandler>(tower, over, (handler, data) => handler.OnEndDrag(data));

            Assert.Equal(new[] { SharedSingletons.ConfigsContainer.GetConfigNumber(buyTower) }, casts);
            var data = Assert.Single(castData);
            Assert.Equal("Type_Tesla", data["TypeId"]);
            Assert.Equal(Client.Game.Data.ModeData.BuildableAreasController.GetNode(over).Index, data["NodeId"]);
            Assert.Equal(area.GetComponent<BuildableTowersAreaAspect>().Index, data["BuildableAreaId"]);
        }

        /// <summary>
        /// A tap on the player's own tower offers it for sale at its share of the price, and a press on the game field
        /// hides the offer; the end of that tower leaves the sale that a tap on another tower offers next, which is asked of
        /// the server.
        /// </summary>
        [Fact]
        public void ATapOnTheirTowerOffersItsSaleAndSellingAsksTheServer()
        {
            TestWorld.Reset();
            var sale = ScriptableObject.CreateInstance<SellObjectAspectConfig>();
            sale.SellСoefficient = 0.5f;
            var tower = MatchWorld.ObjectConfig("Tower", sale);
            tower.GameObjectType = GameObjectType.Tower;
            MatchWorld.Prefab(tower).AddComponent<BoxCollider>();
            Play(false, tower);
            var sold = new List<uint>();
            NetworkServer.RegisterHandler(Shared.Core.GameServerMsgTypes.OnSellObjectEvent, message => sold.Add(message.reader.ReadPackedUInt32()));
            var owner = Client.Game.Data.Users.GetCurrent().InGameUserModel.UniqueId;
            var first = MatchWorld.Spawn(tower, 70, owner, w => { w.Write(100f); w.Write(false); }, new Vector3(-4, 0, 10));
            var second = MatchWorld.Spawn(tower, 71, owner, w => { w.Write(100f); w.Write(false); }, new Vector3(4, 0, 10));
            void Tap(GameObject built)
            {
                TouchScreen.Touches = new[] { new Touch { fingerId = 1, position = Camera.main.WorldToScreenPoint(built.transform.position), phase = TouchPhase.Began } };
                FrameLoop.RunFrame();
                TouchScreen.Touches = new Touch[0];
            }

            Tap(first);
            var sell = Object.FindObjectOfType<UISellObjectButton>();
            Assert.True(sell.IsShowed);
            Assert.Equal("50", TestWorld.Widget<UnityEngine.UI.Text>(sell, "costLabel").text);
            var field = Object.FindObjectOfType<UITouchManager>().gameObject;
            MatchWorld.Touch<IPointerDownHandler>(field, Vector2.zero, (handler, data) => handler.OnPointerDown(data));
            MatchWorld.Touch<IPointerUpHandler>(field, Vector2.zero, (handler, data) => handler.OnPointerUp(data));
            Assert.False(sell.gameObject.activeSelf);

            Tap(second);
            Transport.Rpc(first.GetComponent<NetworkObject>(), "RpcReleaseCache", w => { w.Write(Vector3.zero); w.Write(Vector3.zero); });
            Assert.True(sell.gameObject.activeSelf);
            sell.OnSell();
            FrameLoop.RunFrame();
            Assert.Equal(new[] { 71u }, sold);
        }

        /// <summary>A player who joins while respawning sees the respawn timer count down; the hero that arrives is the camera's and the minimap's.</summary>
        [Fact]
        public void TheRespawnTimerCountsAndTheArrivingHeroReachesTheCameraAndTheMinimap()
        {
            TestWorld.Reset();
            var user = Play(true);
            var timer = Hud.GetComponentInChildren<Assets.Scripts.UI.UGUI.HUD.RespawnTimeVisualControl>().GetComponent<UnityEngine.UI.Text>();
            Assert.True(timer.enabled);
            Assert.EndsWith("00 : 03", timer.text);
            FrameLoop.Run(30);
            Assert.EndsWith("00 : 02", timer.text);

            Assert.Equal(0, TestWorld.Exceptions(() => Arrive(user)));

            Assert.False(timer.enabled);
            Assert.Same(hero.transform, CameraVisualAspect.TargetTransform);
            Assert.Contains(UIController.Instance.MiniMapController.GetComponentsInChildren<UIMiniMapIndicator>(), marker => marker.name == "HeroMarker(Clone)");
        }

        /// <summary>A player with two heroes who waits to respawn sees a button for each in the switch panel; the other hero's button asks the server to switch to it.</summary>
        [Fact]
        public void ARespawningPlayerSwitchesToTheirOtherHeroFromTheSwitchPanel()
        {
            TestWorld.Reset();
            // The match's hero is one of the catalog's, beside the title's Armorer.
            PlayFab.Internal.PlayFabStandIn.Catalog.Add(new PlayFab.ClientModels.CatalogItem { ItemId = "Hero", ItemClass = "character", CatalogVersion = "5", Tags = new List<string>(), CustomData = "{\"MinVersion\": \"1.0\"}" });
            heroes = new[] { "Hero", "Character-Armorer" };

            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                Play(true);
                FrameLoop.Run(80);
            }));

            var panel = Hud.GetComponentInChildren<Assets.Scripts.UI.UGUI.HUD.SwitchCharacterVisualControl>();
            var buttons = panel.GetComponentsInChildren<Assets.Scripts.UI.UGUI.HUD.SelectedCharacterElementButton>();
            Assert.Equal(2, buttons.Length);
            Assert.Equal(0, TestWorld.Exceptions(() => TestWorld.Widget<UnityEngine.UI.Button>(buttons[1], "selectButton").onClick.Invoke()));
            FrameLoop.RunFrame();
            Assert.Equal(new[] { "Character-Armorer" }, switches);
        }

        /// <summary>
        /// The server passes an in-match message on to every player, as the game server does.
        /// </summary>
        private static void Relay(byte[] message)
        {
            MatchWorld.SpawnSceneObject(4, 54);
            Transport.Rpc(Object.FindObjectOfType<InGameMessagesController>(), "RpcSendMessage", w => w.WriteBytesFull(message));
        }

        /// <summary>A ping on the enemy base, chosen from the minimap's ping menu, goes to the server, and the relayed ping marks the base to attack.</summary>
        [Fact]
        public void APingOnTheEnemyBaseMarksItToAttack()
        {
            TestWorld.Reset();
            Play(false);
            var pings = Hud.GetComponentInChildren<MinimapPingController>();
            var team = Client.Game.Data.Users.GetCurrent().InGameUserModel.Team;

            pings.ChangeState();
            var enemyBase = pings.GetComponentsInChildren<UIPingBaseElement>().Single(element => !team.Equals(TestWorld.Get(element, "currentTeam")));
            MatchWorld.Touch<IPointerClickHandler>(enemyBase.gameObject, Vector2.zero, (handler, data) => handler.OnPointerClick(data));

            var sent = Assert.Single(commands, c => c.Message != null).Message;
            Assert.Equal((byte)InGameMessage.MessageType.MapPingMessage, sent[0]);
            Relay(sent);
            var icon = (Component)TestWorld.Get(pings, "actionIcon");
            Assert.True(TestWorld.Widget<UnityEngine.UI.Image>(icon, "attackIcon").enabled);
            Assert.False(TestWorld.Widget<UnityEngine.UI.Image>(icon, "defendIcon").enabled);
        }

        /// <summary>The emoticon panel shows the player's emoticon; the one picked goes to the server and is saved as recent, and the relayed one shows with the player's name.</summary>
        [Fact]
        public void AnEmoticonPickedFromThePanelIsSentAndShown()
        {
            TestWorld.Reset();
            Play(false);
            var chat = Hud.GetComponentInChildren<UIBattleChat>();

            chat.OnShowEmoticones();
            var emoticon = Assert.Single(chat.GetComponentsInChildren<UIEmoticoneButton>());
            MatchWorld.Touch<IPointerClickHandler>(emoticon.gameObject, Vector2.zero, (handler, data) => handler.OnPointerClick(data));

            var sent = Assert.Single(commands, c => c.Message != null).Message;
            Assert.Equal((byte)InGameMessage.MessageType.InGameChatMessage, sent[0]);
            Relay(sent);
            var shown = Assert.Single(chat.GetComponentsInChildren<UIEmoticoneMessage>());
            Assert.Equal("Emoticone-Smile", ((UnityEngine.UI.Image)TestWorld.Get(shown, "icon")).sprite.name);
            Assert.Equal(Client.Game.Data.Users.GetCurrent().InGameUserModel.UserName, ((UnityEngine.UI.Text)TestWorld.Get(shown, "userNameLabel")).text);
            // The picked emoticon is saved as the recent one, for the next battle's panel.
            var recent = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(PlayerPrefs.GetString("lastEmoticones", "[]"));
            Assert.Equal("Emoticone-Smile", recent.FirstOrDefault());
        }

        /// <summary>The water defence's bars show the player's team's water on the left and the other team's on the right, with an icon for each unit that got through to a team.</summary>
        [Fact]
        public void TheWaterBarsShowEachTeamsWaterAndMissedUnits()
        {
            TestWorld.Reset();
            MatchWorld.Enter();
            var team0IsOurs = Client.Game.Data.Users.GetCurrent().InGameUserModel.Team == Team.Team0;

            // Team 0 has 80 water, team 1 has 40; the other team let two units through (a loss
            // modifier each: until when, how much), the player's team none.
            Assert.Equal(0, TestWorld.Exceptions(() => MatchWorld.SpawnMode(new short[0], modeState: w =>
            {
                foreach (var (water, missed) in new[] { (80, team0IsOurs ? 0 : 2), (40, team0IsOurs ? 2 : 0) })
                {
                    w.Write(water); w.Write(missed);
                    for (var i = 0; i < missed; i++)
                    {
                        w.Write(60f); w.Write(1);
                    }
                }
            })));

            var bars = Hud.GetComponentInChildren<Assets.Scripts.UI.Progress.UIWaterProgress>();
            Assert.Equal(team0IsOurs ? "80" : "40", TestWorld.Widget<UnityEngine.UI.Text>(bars, "leftCount").text);
            Assert.Equal(team0IsOurs ? "40" : "80", TestWorld.Widget<UnityEngine.UI.Text>(bars, "rightCount").text);
            Assert.Equal(team0IsOurs ? 0.8f : 0.4f, TestWorld.Widget<UnityEngine.UI.Image>(bars, "leftProgressBar").fillAmount, 3);
            Assert.Empty(bars.allyMissedUnits.GetComponentsInChildren<Assets.Scripts.UI.Progress.UIMissedUnit>());
            Assert.Equal(2, bars.enemyesMissedUnits.GetComponentsInChildren<Assets.Scripts.UI.Progress.UIMissedUnit>().Length);
        }

        /// <summary>A new player's move stick shows its hint while the hero stands, and a press on the stick puts it away.</summary>
        [Fact]
        public void TheMoveStickHintShowsWhileTheHeroStandsAndThePressHidesIt()
        {
            TestWorld.Reset();
            Play(false);
            var move = Stick("movementJoystick");
            var hint = TestWorld.Widget<Transform>(move.GetComponentInChildren<MoveStickTutorialAssistant>(), "targetObject").gameObject;
            FrameLoop.Run(15);
            Assert.True(hint.activeSelf);

            MatchWorld.Touch<IPointerDownHandler>(move, Vector2.zero, (handler, data) => handler.OnPointerDown(data));

            Assert.False(hint.activeSelf);
        }
    }
}

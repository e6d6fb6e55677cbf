using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;

namespace Start
{
    /// <summary>
    /// The match scenes: their root objects and the serialized fields that the scene files would
    /// hold.
    /// </summary>
    public static partial class Program
    {
        /// <summary>
        /// The root objects of each match and tutorial scene, in the form of <see cref="SceneRoots"/>.
        /// </summary>
        private static readonly Dictionary<string, string[]> MatchSceneRoots = new Dictionary<string, string[]>
        {
            ["WaterDefence"] = MatchRoots("Core.Shared.GameLogic.GameModes.WaterDefenceMode+Core.Shared.GameLogic.GameModes.WaterDefence.WaterTicksController"),
            ["DeathMatch"] = MatchRoots("Core.Shared.GameLogic.GameModes.DeathMatchMode+Core.Shared.GameLogic.GameModes.DeathMatch.CollectedWaterController", "UI.UGUI.HUD.UIKillsCounter"),
            ["CapturePoints"] = MatchRoots("Core.Shared.GameLogic.GameModes.CapturedPointsMode"),
            ["Tutorial_01v2"] = TutorialRoots,
            ["Tutorial_DeathMatch"] = TutorialRoots,
            ["tutor_schematic"] = SchematicTutorialRoots,
            ["tutor_schematic_CP"] = SchematicTutorialRoots,
        };

        /// <summary>
        /// The roots that every match scene holds: the mode with its network parts, time sync, fog,
        /// the main camera and the touch control that presses on the game field reach, in-match messages, the finish with its camera getter (a camera place for
        /// each team's win; the level's capture points that the other getters follow are level
        /// content), and the battle UI; then the mode's own roots (the deathmatch's water counter).
        /// </summary>
        private static string[] MatchRoots(string mode, params string[] modeRoots)
        {
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(new[]
            {
                mode + "+Core.Shared.GameLogic.GameModes.UsersData.UsersDataNetworkHandler+Core.Shared.GameLogic.SessionFinisher.SessionFinisherController",
                "Core.Shared.GameLogic.SynchronicTime+Core.Shared.GameLogic.TimeController",
                "Core.Shared.FogOfWar.FogOfWarManager",
                "CameraConstrain",
                "TouchCtrl",
                "Core.GameLogic.InGameMessages.InGameMessagesController",
                "Core.GameLogic.SessionFinisher.FinishGameControl+Core.GameLogic.SessionFinisher.CameraPositionGetter.OppositeTeamCameraPositionGetter",
                "Core.GameLogic.UI.UiManager",
                "Assets.Scripts.UI.Common.UIController",
                "RensaNor.TowersGhostHelper",
            }, modeRoots));
        }

        /// <summary>
        /// The game's emoticons that a player has without buying them (the catalog's emoticon).
        /// </summary>
        private static readonly string[] Emoticones = { "Emoticone-Smile" };

        /// <summary>
        /// The given number of button slots under a component.
        /// </summary>
        private static RectTransform[] ButtonSlots(Component owner, string name, int count)
        {
            var slots = new RectTransform[count];
            for (var i = 0; i < count; i++)
            {
                var slot = Child(owner.transform, name + i);
                slot.AddComponent(Game.GetType("Core.UI.SlotsElements.SlotButtonElement"));
                slots[i] = (RectTransform)slot.transform;
            }
            return slots;
        }

        /// <summary>
        /// The game's configs that its configs asset (the GameConfigsContainer prefab) lists: the
        /// object, affector and skill configs are content assets that are not written; a test puts
        /// those it needs here before the start runs, as the asset would hold them.
        /// </summary>
        public static readonly List<ScriptableObject> GameConfigs = new List<ScriptableObject>();

        /// <summary>
        /// The game's sound config asset: the audio source that the sounds play through (a
        /// prefab's), and the commentator's phrases, each a blank clip (the phrases are art).
        /// </summary>
        private static ScriptableObject SoundEffectsConfig()
        {
            var config = Asset("Core.Sounds.SoundEffectsFactoryConfig");
            SetField(config, "DefaultSource", Child(Assets(), "DefaultSource").AddComponent<AudioSource>());
            var commentator = GetField(config, "CommentatorConfigure");
            foreach (var phrase in commentator.GetType().GetFields())
            {
                if (phrase.FieldType == typeof(AudioClip))
                {
                    phrase.SetValue(commentator, new AudioClip { name = phrase.Name });
                }
                else if (phrase.FieldType == typeof(List<AudioClip>))
                {
                    phrase.SetValue(commentator, new List<AudioClip> { new AudioClip { name = phrase.Name } });
                }
            }
            return config;
        }

        /// <summary>
        /// Sets the serialized fields of a match scene's object that the scene file would hold.
        /// </summary>
        private static void SetMatchSceneFields(Component component)
        {
            // The battle HUD's objects are laid out on its canvas.
            if (component.GetType().Namespace?.StartsWith("Assets.Scripts.UI") == true && !(component.transform is RectTransform))
            {
                component.gameObject.AddComponent<RectTransform>();
            }

            // A networked object has its identity; one in the scene has the scene id that the
            // editor gives it in the scene's order, which the server's spawn message names.
            if (component is NetworkBehaviour && component.GetComponent<NetworkIdentity>() == null)
            {
                var identity = component.gameObject.AddComponent<NetworkIdentity>();
                if (component.transform.root != Assets())
                {
                    var networkedObjects = new HashSet<GameObject>();
                    foreach (var sceneObject in SceneObjects.Values)
                    {
                        if (sceneObject.GetComponent<NetworkIdentity>() != null)
                        {
                            networkedObjects.Add(sceneObject.gameObject);
                        }
                    }
                    SetField(identity, "m_SceneId", (uint)networkedObjects.Count);
                }
            }

            // A mode's results summary plays its showing animation.
            if (component.GetType().BaseType?.FullName == "Assets.Scripts.UI.ResultScreen.GameResultsBase")
            {
                component.gameObject.AddComponent<Animator>();
            }

            // A button's icons: a blank one, which it shows for any id (the icons are art).
            if (Game.GetType("Assets.Scripts.UI.Abilities.UIUnlockableButton").IsInstanceOfType(component))
            {
                Game.GetType("Assets.Scripts.UI.Abilities.UIUnlockableButton").GetField("iconPrefabs", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(component, new[] { Child(Assets(), "Icon").AddComponent<UnityEngine.UI.Image>() });
            }

            switch (component.GetType().FullName)
            {
                case "SolleTia.BackEnd.PlayFabEmoticonesCtrl":
                    SetField(component, "defaultEmoticonesIds", new List<string>(Emoticones));
                    break;
                case "Assets.Scripts.UI.Common.UIDynamicPartController":
                    // The water defence's water bars.
                    var waterParts = System.Activator.CreateInstance(Game.GetType("Assets.Scripts.UI.Common.UILocationParts"));
                    SetField(waterParts, "sceneType", System.Enum.Parse(Game.GetType("Core.ScenesLoading.SceneType"), "WaterDefenceShared"));
                    var waterBars = System.Activator.CreateInstance(Game.GetType("Assets.Scripts.UI.Common.UIDynamicPart"));
                    SetField(waterBars, "prefabName", "WaterProgress");
                    SetField(waterBars, "holder", Child(component.transform, "WaterProgress").transform);
                    var parts = System.Array.CreateInstance(waterBars.GetType(), 1);
                    parts.SetValue(waterBars, 0);
                    SetField(waterParts, "parts", parts);
                    var locationParts = System.Array.CreateInstance(waterParts.GetType(), 1);
                    locationParts.SetValue(waterParts, 0);
                    SetField(component, "locationParts", locationParts);
                    break;
                case "Core.Shared.GameLogic.Aspects.Configs.GameConfigsContainer":
                    // Each config list holds the given configs of its kind.
                    foreach (var list in component.GetType().GetFields())
                    {
                        if (list.FieldType.IsArray)
                        {
                            var kind = list.FieldType.GetElementType();
                            var configs = GameConfigs.FindAll(kind.IsInstanceOfType);
                            var array = System.Array.CreateInstance(kind, configs.Count);
                            ((System.Collections.ICollection)configs).CopyTo(array, 0);
                            list.SetValue(component, array);
                        }
                    }
                    break;
                case "Core.Shared.GameLogic.GameModes.WaterDefenceMode":
                case "Core.Shared.GameLogic.GameModes.DeathMatchMode":
                case "Core.Shared.GameLogic.GameModes.CapturedPointsMode":
                    var totalConfig = Asset("Core.Shared.GameLogic.Configs.InGameModeTotalConfig");
                    var teamOptions = GetField(totalConfig, "TeamOptions");
                    CreateSerializedObjects(teamOptions);
                    SetField(totalConfig, "TeamOptions", teamOptions);
                    SetField(component, "GameModeTotalConfig", totalConfig);
                    break;
                case "Core.Shared.GameLogic.GameModes.WaterDefence.WaterTicksController":
                    // The two teams whose water the game counts.
                    var gameTeams = System.Array.CreateInstance(Game.GetType("Core.Team"), 2);
                    gameTeams.SetValue(System.Enum.Parse(Game.GetType("Core.Team"), "Team0"), 0);
                    gameTeams.SetValue(System.Enum.Parse(Game.GetType("Core.Team"), "Team1"), 1);
                    SetField(component, "gameTeams", gameTeams);
                    // The water a team starts with, which its bar is measured against, and the
                    // ticks at which it loses water.
                    SetField(component, "BaseWaterCount", 100);
                    SetField(component, "WaterTickTime", 10);
                    SetField(component, "BaseWaterLossPerTick", 1);
                    break;
                case "Core.GameLogic.SessionFinisher.FinishGameControl":
                    SetField(component, "cameraPositionGetter", component.gameObject.GetComponent(Game.GetType("Core.GameLogic.SessionFinisher.CameraPositionGetter.FinishGameCameraPositionGetter")));
                    break;
                case "Core.GameLogic.SessionFinisher.CameraPositionGetter.OppositeTeamCameraPositionGetter":
                    // A camera place for each team's win.
                    var entryType = Game.GetType("Core.GameLogic.SessionFinisher.CameraPositionGetter.TeamTransform");
                    var teamTransforms = System.Array.CreateInstance(entryType, 2);
                    for (var team = 0; team < 2; team++)
                    {
                        var entry = System.Activator.CreateInstance(entryType);
                        SetField(entry, "team", System.Enum.ToObject(Game.GetType("Core.Team"), team + 1));
                        var place = new GameObject("Team" + team);
                        place.transform.SetParent(component.transform);
                        SetField(entry, "transform", place.transform);
                        teamTransforms.SetValue(entry, team);
                    }
                    SetField(component, "teamTransforms", teamTransforms);
                    break;
                case "CameraConstrain":
                    // The main camera, kept within its area: the square of the fog grid's default
                    // 128 x 128 level.
                    component.gameObject.tag = "MainCamera";
                    component.gameObject.AddComponent<Camera>();
                    SetField(component, "polyPoints", new[] { new Vector2(-64, -64), new Vector2(64, -64), new Vector2(64, 64), new Vector2(-64, 64) });
                    break;
                case "Assets.Scripts.UI.Common.UIController":
                    SetField(component, "uiBattleManager", Prefab("Assets.Scripts.UI.Common.UIBattleManager"));
                    break;
                case "Assets.Scripts.UI.Common.UIBattleManager":
                    var equipHandler = component.gameObject.AddComponent(Game.GetType("Tutorial.UGUI.UGUIEquipHandler"));
                    CreateSerializedObjects(equipHandler);
                    CreateWidgets(equipHandler);
                    foreach (var part in new[]
                    {
                        "Assets.Scripts.UI.Chat.UIBattleChat", "Assets.Scripts.UI.MiniMap.UIMiniMapController",
                        "Assets.Scripts.UI.Common.UIDynamicPartController", "Core.MinimapPing.MinimapPingController",
                        "Assets.Scripts.UI.Common.UITouchManager", "Assets.Scripts.UI.NGUI.HUD.TimerVisualController",
                        "Assets.Scripts.UI.Progress.MoneyLabel", "Assets.Scripts.UI.Weapons.AmmoLabel",
                        "Assets.Scripts.UI.Progress.UIPlayerStateInformations", "Assets.Scripts.UI.UGUI.HUD.RespawnTimeVisualControl",
                        "Assets.Scripts.UI.UGUI.HUD.SwitchCharacterVisualControl", "Assets.Scripts.UI.UGUI.HUD.ReviewCharacterByConsumableWindow",
                    })
                    {
                        AddChild(component, part);
                    }
                    // The move and attack sticks, each a slot of its type with the hints that a
                    // low-level player gets.
                    foreach (var (field, stickType, hintType) in new[] { ("movementJoystick", "MovementJoystick", "Move"), ("attackJoystick", "AttackJoystick", "Attack") })
                    {
                        var stick = AddChild(component, "Assets.Scripts.UI.PlayerControll.Joystick");
                        stick.name = field;
                        SetField(component, field, stick);
                        var slot = stick.gameObject.AddComponent(Game.GetType("Core.UI.SlotsElements.SlotJoystickElement"));
                        SetField(slot, "joystickType", System.Enum.Parse(Game.GetType("Core.UI.SlotsElements.JoysticksType"), stickType));
                        var hint = AddChild(stick, "InGameTutorialsAssistants.SticksAssistants.InGameStickTutorialAssistant");
                        SetField(hint, "sticksAssistantShared", AddChild(hint, "InGameTutorialsAssistants.SticksAssistants." + hintType + "StickTutorialAssistant"));
                    }
                    // The art of the battle icons: a blank one for each of the game's emoticons.
                    var spriteManager = Resources.Load<GameObject>("Singletones/UISpriteManager");
                    var battleIcons = spriteManager.transform.Find("BattleUI").gameObject.GetComponent(Game.GetType("Assets.Scripts.UI.Common.UISpriteCollection"));
                    SetField(battleIcons, "collectionName", "BattleUI");
                    var icons = (List<Sprite>)GetField(battleIcons, "sprites");
                    icons.Clear();
                    foreach (var emoticone in Emoticones)
                    {
                        icons.Add(new Sprite { name = emoticone });
                    }
                    var collections = System.Array.CreateInstance(battleIcons.GetType(), 1);
                    collections.SetValue(battleIcons, 0);
                    SetField(spriteManager.GetComponent(Game.GetType("Assets.Scripts.UI.Common.UISpriteManager")), "spriteCollections", collections);
                    break;
                case "Assets.Scripts.UI.MiniMap.UIMiniMapController":
                    // The level's square (the fog grid's default 128 x 128 level) and the map's
                    // place on the screen, which the markers' places are scaled between.
                    SetField(GetField(component, "worldBounds"), "leftBottom", new Vector2(-64, -64));
                    SetField(GetField(component, "worldBounds"), "rightTop", new Vector2(64, 64));
                    SetField(GetField(component, "containerBounds"), "rightTop", new Vector2(200, 200));
                    break;
                case "Assets.Scripts.UI.Weapons.EquipmentController":
                    // The weapon, reinforcement and tower slots: each a button slot holding the
                    // place of its button.
                    var equipmentSlots = ButtonSlots(component, "Slot", 6);
                    for (var i = 0; i < equipmentSlots.Length; i++)
                    {
                        equipmentSlots[i] = (RectTransform)Child(equipmentSlots[i], "Place").transform;
                    }
                    SetField(component, "slots", equipmentSlots);
                    break;
                case "Assets.Scripts.UI.Abilities.UIAbilityController":
                    // The ability, ultimate and consumable holders, each a button slot.
                    SetField(component, "abilitiesHolder", ButtonSlots(component, "Ability", 3));
                    SetField(component, "ultimateAbility", ButtonSlots(component, "Ultimate", 1)[0]);
                    SetField(component, "consumableItemHolders", ButtonSlots(component, "Consumable", 2));
                    break;
                case "Assets.Scripts.UI.UGUI.HUD.SwitchCharacterVisualControl":
                    // A blank picture for each hero of the title's catalog (the pictures are art).
                    var infoType = Game.GetType("Assets.Scripts.UI.UGUI.HUD.SelectedCharacterInfo");
                    var heroInfos = new List<object>();
                    foreach (var item in PlayFab.Internal.PlayFabStandIn.Catalog)
                    {
                        if (item.ItemClass == "character" || item.ItemClass == "characterPremium")
                        {
                            var heroInfo = System.Activator.CreateInstance(infoType);
                            infoType.GetField("CharacterId").SetValue(heroInfo, item.ItemId);
                            infoType.GetField("CharacterSprite").SetValue(heroInfo, new Sprite { name = item.ItemId });
                            heroInfos.Add(heroInfo);
                        }
                    }
                    var heroInfoArray = System.Array.CreateInstance(infoType, heroInfos.Count);
                    ((System.Collections.ICollection)heroInfos).CopyTo(heroInfoArray, 0);
                    SetField(component, "SelectedCharactersInfo", heroInfoArray);
                    break;
                case "Assets.Scripts.UI.UGUI.HUD.SelectedCharacterElementButton":
                    // A hero's button switches to the hero; its revive button revives it for money.
                    var selectButton = Child(component.transform, "selectButton");
                    selectButton.AddComponent<UnityEngine.UI.Button>();
                    ButtonListener.Add(selectButton, component, "SelectCharacter");
                    SetField(component, "selectButton", selectButton);
                    var reviveButton = Child(component.transform, "rewiveButton").AddComponent<UnityEngine.UI.Button>();
                    ButtonListener.Add(reviveButton.gameObject, component, "ReviweCharacterByMoney");
                    SetField(component, "rewiveButton", reviveButton);
                    break;
                case "Core.MinimapPing.MinimapPingController":
                    component.gameObject.AddComponent<UnityEngine.UI.Image>();
                    // A ping place on each team's base.
                    var pings = (System.Collections.IList)GetField(component, "pingElements");
                    foreach (var team in new[] { "Team0", "Team1" })
                    {
                        var ping = AddChild(component, "Core.MinimapPing.UIPingBaseElement");
                        SetField(ping, "currentTeam", System.Enum.Parse(Game.GetType("Core.Team"), team));
                        pings.Add(ping);
                    }
                    break;
                case "Assets.Scripts.UI.Progress.UIMissedUnits":
                    // The icons' pool template is held hidden; a missed unit's animation plays on
                    // its icon.
                    SetField(component, "missedUnitIcon", AddChild(component, "Assets.Scripts.UI.Progress.UIMissedUnit", false));
                    var missedAnimation = Child(Assets(), "MissedUnitAnimation");
                    missedAnimation.AddComponent<Animator>();
                    Child(missedAnimation.transform, "Icon").AddComponent<UnityEngine.UI.Image>();
                    SetField(component, "missedUnitAnimationPrefab", missedAnimation);
                    break;
                case "Assets.Scripts.UI.Healthbars.AffectorsIcon.UIPlayerAffectorIcon":
                    // The icons' pool template is held hidden.
                    SetField(component, "affectorIcon", AddChild(component, "Assets.Scripts.UI.Healthbars.AffectorsIcon.UIAffectorIcon", false));
                    break;
                case "RensaNor.TowersGhostHelper":
                    // A tower's ghost while it is dragged: a blank one for each tower type.
                    var ghostType = Game.GetType("RensaNor.TowerGhostElement");
                    var towerTypes = System.Enum.GetValues(Game.GetType("Tower+Type"));
                    var ghosts = System.Array.CreateInstance(ghostType, towerTypes.Length);
                    var ghostPrefab = Child(Assets(), "TowerGhost");
                    for (var i = 0; i < towerTypes.Length; i++)
                    {
                        var ghost = System.Activator.CreateInstance(ghostType);
                        ghostType.GetField("TowerType").SetValue(ghost, towerTypes.GetValue(i));
                        ghostType.GetField("GhostPrefab").SetValue(ghost, ghostPrefab);
                        ghosts.SetValue(ghost, i);
                    }
                    SetField(component, "TowerGhosts", ghosts);
                    break;
                case "Assets.Scripts.UI.Common.UIPanelsController":
                    // The panels that the controller instantiates when first shown.
                    foreach (var name in new[] { "fastFinishPanel", "waitingPanel", "finishResultsMainPanel", "linkNotificationWindow", "reportPlayerWindow" })
                    {
                        var panelType = component.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).FieldType;
                        SetField(component, name, Prefab(panelType.FullName));
                    }
                    break;
                case "Assets.Scripts.UI.EventImage.UIImageManager":
                    CreateSerializedObjects(GetField(component, "waterImageSettings"));
                    break;
                case "Assets.Scripts.UI.Healthbars.UIStatusBarManager":
                    SetField(component, "playerStatusBar", Prefab("Assets.Scripts.UI.Healthbars.UIPlayerStatusBarElement"));
                    SetField(component, "capturablePointStatusBar", Prefab("Assets.Scripts.UI.Healthbars.UICapturablePointStatusBar"));
                    SetField(component, "capturableBridgeStatusBar", Prefab("Assets.Scripts.UI.Healthbars.UICapturableBridgeStatusBar"));
                    SetField(component, "capturableWaterBottleStatusBar", Prefab("Assets.Scripts.UI.Healthbars.UICapturableWaterBottleStatusBar"));
                    break;
                case "Assets.Scripts.UI.ResultScreen.FinishResultsMainPanel":
                    // Its showing and tab-swap animations (short: they play in the finish's slowed time).
                    component.gameObject.AddComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("AnimatorControllers/FinishResults");
                    SetField(component, "tabHandlerPrefab", Prefab("Assets.Scripts.UI.ResultScreen.FinishboardTabHandler").gameObject);
                    var panels = (System.Collections.IList)GetField(component, "panels");
                    foreach (var panel in new[] { "PlayerProgressPanel", "GameResultsPanel", "GameStatsPanel", "PlayerRankingPanel" })
                    {
                        panels.Add(AddChild(component, "Assets.Scripts.UI.ResultScreen." + panel, false).gameObject);
                    }
                    break;
                case "Assets.Scripts.UI.Healthbars.UIHealthBar":
                    // The bar's layout width and its tile art: a blank tile a unit wide for each point.
                    SetField(component, "progressWidth", 100f);
                    var tile = System.Activator.CreateInstance(Game.GetType("Assets.Scripts.UI.Healthbars.TiledSpriteSettings"));
                    SetField(tile, "width", 1f);
                    SetField(tile, "value", 1f);
                    var tiles = System.Array.CreateInstance(tile.GetType(), 1);
                    tiles.SetValue(tile, 0);
                    SetField(component, "sprites", tiles);
                    break;
                case "Assets.Scripts.UI.Healthbars.UIReloadingBar":
                    // Each bar variant's root object.
                    SetField(GetField(component, "energy"), "Root", Child(component.transform, "Energy"));
                    SetField(GetField(component, "ammo"), "Root", Child(component.transform, "Ammo"));
                    break;
                case "Assets.Scripts.UI.ResultScreen.GameResultsPanel":
                    // Each match type's results summary.
                    var byMode = System.Array.CreateInstance(Game.GetType("Assets.Scripts.UI.ResultScreen.GameResultsPanel+PrefabForGameMode"), 3);
                    var summaries = new[] { "GameResultsWaterDefence", "GameResults.GameResultDeathMatch", "GameResultsCapturePoints" };
                    for (var matchType = 0; matchType < 3; matchType++)
                    {
                        var entry = System.Activator.CreateInstance(byMode.GetType().GetElementType());
                        SetField(entry, "matchType", System.Enum.ToObject(Game.GetType("Core.Matchmaking.MatchType"), matchType));
                        SetField(entry, "panelPrefab", Prefab("Assets.Scripts.UI.ResultScreen." + summaries[matchType]).gameObject);
                        byMode.SetValue(entry, matchType);
                    }
                    SetField(component, "prefabs", byMode);
                    // Where the summary is shown (not a prefab, whatever its name says).
                    SetField(component, "prefabsParent", Child(component.transform, "PrefabsParent").transform);
                    break;
                case "Assets.Scripts.UI.Progress.UIPlayerStateInformations":
                    SetField(component, "playerStateInformationTemplate", Prefab("Assets.Scripts.UI.Progress.UIPlayerStateInformation"));
                    break;
                case "Assets.Scripts.UI.NGUI.HUD.TimerVisualController":
                    // The clock's minutes label, with the seconds label as its first child.
                    component.gameObject.AddComponent<UnityEngine.UI.Text>();
                    var seconds = new GameObject("Seconds");
                    seconds.transform.SetParent(component.transform);
                    seconds.AddComponent<UnityEngine.UI.Text>();
                    // The last seconds' big digits, which tick and play their showing clip.
                    var lastSeconds = Child(component.transform, "AnimatedSeconds");
                    lastSeconds.AddComponent<Animator>();
                    lastSeconds.AddComponent<AudioSource>();
                    SetField(component, "animatedSecondsText", lastSeconds.AddComponent<UnityEngine.UI.Text>());
                    break;
                case "Core.Shared.GameLogic.TimeController":
                    // A capture-points match counts down to its end, when the team holding fewer
                    // points is told that it is losing.
                    if (SceneObjects.ContainsKey("Core.Shared.GameLogic.GameModes.CapturedPointsMode"))
                    {
                        SetField(component, "timeType", System.Enum.Parse(Game.GetType("Core.Shared.GameLogic.TimeType"), "Decreasing"));
                    }
                    break;
            }
        }
    }
}

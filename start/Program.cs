using System;
using System.Collections.Generic;
using System.Reflection;
using Network.Logins;
using ScenesLoading;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    /// <summary>
    /// Does the engine's part when the game starts: creates the entry scene's object and runs the
    /// frame loop for a bounded number of frames, or until the game quits. When the code loads a
    /// scene, creates that scene's root objects (the classes that the code expects there), as the
    /// engine would from the scene file.
    /// </summary>
    public static partial class Program
    {
        /// <summary>
        /// Frames run when no count is given on the command line.
        /// </summary>
        public const int DefaultFrames = 600;

        private static readonly Assembly Game = typeof(FirstSceneLoader).Assembly;

        /// <summary>
        /// The root objects of each scene, by class name, in the order the scene holds them; classes
        /// joined by '+' share one object. A class that is not in the game's build is skipped with a
        /// note in the log.
        /// </summary>
        private static readonly Dictionary<string, string[]> SceneRoots = new Dictionary<string, string[]>
        {
            ["init"] = new[]
            {
                "Core.Matchmaking.PlayFabSessionController",
                "Core.CoroutinesController",
                "Core.Shared.GameLogic.Aspects.Configs.ConfigsContainer",
                "Core.CustomNetworkManager+Core.UnityNetworkControllerClient",
                "PhotonNet+SolleTia.BackEnd.PlayFabCharacterCtrl+SolleTia.BackEnd.AdsCtrl",
                "Core.Shared.Factories.GameObjectsCacheSettings",
                "Core.ScenesLoading.ScenesManagerClient",
            },
            ["frontend"] = new[]
            {
                "UI.UGUI.TutorialManager",
                "UI.UGUI.WindowManager",
                "SolleTia.BackEnd.PlayFabEmoticonesCtrl",
                "SolleTia.BackEnd.PlayFabCtrl",
                "SolleTia.BackEnd.PlayFabBasicLoader",
                "Tutorial.DynamicTutorial.DynamicTutorialsController",
                "SolleTia.BackEnd.Inventory.PlayFabInventoryGunsRefresher",
                "SolleTia.BackEnd.PlayFabUpgradeCharacteristicsCtrl",
                "SolleTia.BackEnd.UnlockableItemsManager",
                "SettingsCtrl+SolleTia.InGameAnalytics.GameAnalyticInitializer",
                "SolleTia.BackEnd.PlayFabFriendsCtrl",
                "SolleTia.BackEnd.PlayFabHeroRotationCtrl",
                "SolleTia.BackEnd.PlayFabMinerCtrl",
                "GunManager",
                "Network.Purchases.PurchaseManagers.PurchasableItemsManager",
                "Network.Purchases.PurchaseTicketsManager",
                "UI.UGUI.Offers.PlayFabOffersCtrl",
                "SolleTia.BackEnd.PlayFabChestsCtrl",
                "SolleTia.BackEnd.PlayFabDailyRewardsCtrl",
                "SolleTia.BackEnd.PlayFabQuestsCtrl",
                "NotificationsHandler",
                "RateUs.RateUsManager",
                "Assets.Scripts.MatchGameRoom.MatchRoomNet",
                "UI.UGUI.UIFactory",
                "UI.UGUI.GameButtonPrefabs",
                "UI.UGUI.UniqueItemsManager",
                "UI.UGUI.UIInfoContainer",
                "PhotonChatCtrl",
                "IOSSupprot",
                "TalentsBuffManager",
                "UI.UGUI.NotificationViewManager",
                "UI.UGUI.CurrencyDisplay",
                "UI.UGUI.InvitationsPanel",
                "UI.UGUI.ArmoryPanel",
                "TutorialEventsCtrl",
                "TutorialSystemCtrl",
                "UI.UGUI.CharactersPanel+UI.UGUI.MatchGamePanel+UI.UGUI.MatchSlotsHolder",
                "UI.UGUI.FriendsOverlayPanel",
                "UI.UGUI.CharacterSelectionPanel",
                "UI.UGUI.UserPanel",
                "UI.UGUI.CoroutinesHelper",
                "UI.UGUI.Offers.OffersPopupPanel",
                "UI.UGUI.Offers.OfferBoughtInfoPanel",
                "UI.UGUI.Offers.OfferLobbyBannerHolder",
            },
        };

        /// <summary>
        /// The root objects that the scene holds inactive: panels that the code shows when needed.
        /// </summary>
        private static readonly HashSet<string> InactiveRoots = new HashSet<string>
        {
            "UI.UGUI.CharacterSelectionPanel",
            "UI.UGUI.CharactersPanel",
            "UI.UGUI.ArmoryPanel",
        };

        /// <summary>
        /// The popup windows that the scene registers with WindowManager for its queue.
        /// </summary>
        private static readonly string[] ManagedWindows =
        {
            "UI.UGUI.DailyRewardsPanel",
            "UI.UGUI.ChooseChestPanel",
            "UI.UGUI.ClaimSeasonRewardsPanel",
            "RateUs.RateUsPanel",
            "UI.UGUI.MinerInfoPanel",
            "UI.UGUI.Offers.OffersPopupPanel",
        };

        /// <summary>
        /// The queue values that the scene gives a window: when it is queued, its priority (the
        /// highest shows first) and the last place in the queue at which it is kept. The daily
        /// rewards show first at sign-in, then the season's claim; the offers popup is queued by
        /// the offers' own checks; the rate-us window is checked each time the lobby is viewed.
        /// </summary>
        private static readonly Dictionary<string, (string Moment, int Priority, int LastPlace)> WindowQueueValues = new Dictionary<string, (string, int, int)>
        {
            ["UI.UGUI.DailyRewardsPanel"] = ("ShowAtLogin", 10, ManagedWindows.Length),
            ["UI.UGUI.ClaimSeasonRewardsPanel"] = ("ShowAtLogin", 5, ManagedWindows.Length),
            ["UI.UGUI.Offers.OffersPopupPanel"] = ("ShowAtCustomConditions", 0, ManagedWindows.Length),
            ["RateUs.RateUsPanel"] = ("ShowAtViewMatchPanel", 0, ManagedWindows.Length),
        };

        /// <summary>
        /// The prefabs that the scene refers to by game object and whose component the code reads,
        /// by field name.
        /// </summary>
        private static readonly Dictionary<string, string> PrefabComponents = new Dictionary<string, string>
        {
            ["infoPanelPrefab"] = "UI.UGUI.CharacterInfoPanel",
            ["checkmarkOptionPrefab"] = "UI.UGUI.CheckMarkOption",
            ["rankRatingEntryPrefab"] = "UI.UGUI.RankRatingEntryUIHandler",
            ["newsPrefab"] = "UI.UGUI.TitleNewsUnit",
            ["categoryPrefab"] = "UI.UGUI.LibraryCategory",
            ["rankPrefab"] = "UI.UGUI.RankUIHandler",
            ["starPrefab"] = "UI.UGUI.RankStarUIHandler",
            ["previewPrefabGeted"] = "UI.UGUI.DailyRewardPreviewUIHandler",
            ["previewPrefabReady"] = "UI.UGUI.DailyRewardPreviewUIHandler",
            ["previewPrefabClosed"] = "UI.UGUI.DailyRewardPreviewUIHandler",
            ["previewPrefabRare"] = "UI.UGUI.DailyRewardPreviewUIHandler",
            ["previewPrefabResetReady"] = "UI.UGUI.DailyRewardPreviewUIHandler",
            ["questPrefab"] = "UI.UGUI.QuestsUIHandler",
            ["premiumContentPrefab"] = "UI.UGUI.PremiumInfoPanel",
            ["characterLobbyHandlerPrefab"] = "UI.UGUI.CharacterLobbyHandler",
            ["chestPrefab"] = "UI.UGUI.ChestUIHandler",
            ["cardPrefab"] = "UI.UGUI.CardUIHandler",
            ["platformPrefab"] = "MiniGame.MovingPlatform",
            ["messagePrefab"] = "UI.UGUI.FrontendChatMessageUIHandler",
            ["messageLocalPrefab"] = "UI.UGUI.FrontendChatMessageUIHandler",
            ["offerPrefab"] = "UI.UGUI.Offers.OfferUIHandler",
            ["offerSlotPrefab"] = "UI.UGUI.OfferSlot",
            ["bannePrefab"] = "UI.UGUI.Offers.OfferBannerHandler",
            ["premiumPrefab"] = "UI.UGUI.PremiumUIHandler",
            ["roadMapPanelPrefab"] = "Assets.Scripts.UI.RoadMap.RoadMapFrontendPanel",
            ["seasonRewardCardPrefab"] = "UI.UGUI.SeasonRewardPlaceholderHandler",
            ["minerPrefab"] = "UI.UGUI.MinerUIHandler",
            ["workshopItemPrefab"] = "UI.UGUI.WorkshopItemUIHandler",
            ["levelItemsPrefab"] = "Assets.Scripts.UI.ResultScreen.RoadMapLevelItemsHandler",
            ["unlockableItemPrefab"] = "Assets.Scripts.UI.ResultScreen.RoadMapUnlockableItem",
            ["buttonsPrefab"] = "Assets.Scripts.UI.UGUI.HUD.SelectedCharacterElementButton",
            ["matchSlotsPrefab"] = "UI.UGUI.MatchSlotsCharacters",
            ["characterCameraPrefab"] = "MenuCharacterAnimCtrl",
        };

        /// <summary>
        /// The fields that the scene leaves empty, as the code allows: the hero's model preview is made
        /// from the hero's object config, an asset that is not written; the tutorial's building place
        /// last pressed is none until the player presses one.
        /// </summary>
        private static readonly HashSet<string> EmptyFields = new HashSet<string> { "renderTextureSetter", "LastArea" };

        /// <summary>
        /// The components that the code finds on the same object as one of the game's components.
        /// </summary>
        private static readonly Dictionary<string, Type[]> Companions = new Dictionary<string, Type[]>
        {
            ["UI.UGUI.AdsButton"] = new[] { typeof(UnityEngine.UI.Button) },
            ["UI.UGUI.CharacterLobbyHandler"] = new[] { typeof(UnityEngine.UI.Button) },
            ["UI.UGUI.InteractiveButtonHandler"] = new[] { typeof(UnityEngine.UI.Button) },
            ["UI.UGUI.OpenChestPanel"] = new[] { typeof(Animator) },
            ["UI.UGUI.RankStarUIHandler"] = new[] { typeof(Animator) },
            ["UI.UGUI.RankUIHandler"] = new[] { Game.GetType("UI.UGUI.ScaleTweenerReplace") },
            ["MiniGame.MovingPlatform"] = new[] { typeof(UnityEngine.UI.Image) },
            ["MiniGame.MiniGamePlayer"] = new[] { typeof(UnityEngine.UI.RawImage), Game.GetType("UI.UGUI.HUD.UIRawImageAnimation") },
            ["UI.UGUI.ArmoryPanel"] = new[] { typeof(Animator), Game.GetType("UI.UGUI.ArmoryPanelVisualCtrl") },
            ["UI.UGUI.ShopPanel"] = new[] { Game.GetType("UI.UGUI.Offers.OffersPanel") },
            ["UI.UGUI.WorkshopPanel"] = new[] { Game.GetType("UI.UGUI.WorkshopSpeedUpProductionWindow") },
            ["SolleTia.CharacterUpgrades.UI.CharacterUpgradeBlock"] = new[] { typeof(CanvasGroup) },
            ["UI.UGUI.FriendUnit"] = new[] { typeof(UnityEngine.UI.Button) },
            ["UI.UGUI.MatchPanelChestDetailsWindow"] = new[] { typeof(Animator) },
            ["Assets.Scripts.UI.ResultScreen.RoadMapUnlockableItem"] = new[] { typeof(Animator) },
            ["UI.UGUI.HUD.TemporaryWarning"] = new[] { typeof(CanvasGroup) },
            ["UI.UGUI.DailyRewardPreviewUIHandler"] = new[] { typeof(CanvasGroup) },
            ["UI.UGUI.MatchSlotsCharacters"] = new[] { typeof(Animator) },
            ["UI.UGUI.CardBackGraphicHandler"] = new[] { typeof(Animator) },
            ["MenuCharacterAnimCtrl"] = new[] { typeof(Camera) },
            ["UI.UGUI.PanelHider"] = new[] { Game.GetType("UI.UGUI.PositionTweenerReplace") },
            ["Assets.Scripts.UI.RoadMap.RoadMapFrontendPanel"] = new[] { typeof(Animator), Game.GetType("Assets.Scripts.UI.ResultScreen.RoadMapUnlockableItemsDataSource") },
            ["UI.UGUI.ClaimSeasonRewardsPanel"] = new[] { typeof(Animator) },
            ["SolleTia.CharacterUpgrades.IncreaseCharacteristicsButton"] = new[] { typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button) },
            ["SolleTia.CharacterUpgrades.UI.BuyChipPackButton"] = new[] { typeof(UnityEngine.UI.Button) },
            ["UI.UGUI.MinerUIHandler"] = new[] { typeof(Animator) },
            ["Assets.Scripts.UI.UGUI.HUD.RespawnTimeVisualControl"] = new[] { typeof(UnityEngine.UI.Text) },
            ["ClientSideTutorials.Scripts.Tutorial.Elements.TutorialMoneysElement"] = new[] { typeof(UnityEngine.UI.Text) },
        };

        /// <summary>
        /// The components of the scene being loaded, by class name.
        /// </summary>
        private static readonly Dictionary<string, Component> SceneObjects = new Dictionary<string, Component>();

        public static int Main(string[] args)
        {
            var frames = args.Length > 0 ? int.Parse(args[0]) : DefaultFrames;
            Run(frames);
            Console.WriteLine($"start: stopped after {FrameLoop.FrameCount} frame(s); active scene \"{SceneManager.GetActiveScene().name}\"");
            return 0;
        }

        /// <summary>
        /// Creates the entry scene's root object and runs the frame loop.
        /// </summary>
        public static void Run(int frames)
        {
            savedDeviceId = DeviceIdController.HasCurrentDeviceId() ? DeviceIdController.GetCurrentDeviceId() : null;
            signedInPlayFabId = null;
            chatConnected = false;
            FrameLoop.SceneActivated += CreateSceneRoots;
            PlayFabCtrl.onChange += LogSignIn;
            PlayFabCtrl.onLoadBasic += LogProfileLoaded;
            PhotonChatCtrl.onChange += LogChatConnected;
            try
            {
                new GameObject("FirstSceneLoader").AddComponent<FirstSceneLoader>();
                FrameLoop.Run(frames);
            }
            finally
            {
                FrameLoop.SceneActivated -= CreateSceneRoots;
                PlayFabCtrl.onChange -= LogSignIn;
                PlayFabCtrl.onLoadBasic -= LogProfileLoaded;
                PhotonChatCtrl.onChange -= LogChatConnected;
            }
        }

        private static string savedDeviceId;
        private static string signedInPlayFabId;
        private static bool chatConnected;

        private static void LogSignIn()
        {
            if (!PlayFabCtrl.IsLogged || PlayFabCtrl.PlayFabId == signedInPlayFabId)
            {
                return;
            }
            signedInPlayFabId = PlayFabCtrl.PlayFabId;
            var deviceId = DeviceIdController.HasCurrentDeviceId() ? DeviceIdController.GetCurrentDeviceId() : null;
            Console.WriteLine(deviceId == null ? $"start: signed in as {signedInPlayFabId}"
                : $"start: signed in as {signedInPlayFabId} with the {(deviceId == savedDeviceId ? "saved" : "new")} device id {deviceId}");
        }

        private static void LogProfileLoaded()
        {
            Console.WriteLine($"start: profile loaded for {PlayFabCtrl.PlayFabId}");
        }

        private static void LogChatConnected()
        {
            if (!chatConnected && PhotonChatCtrl.IsReady())
            {
                chatConnected = true;
                Console.WriteLine($"start: chat connected as {PlayFabCtrl.PlayFabId}");
            }
        }

        private static void CreateSceneRoots(Scene scene, LoadSceneMode mode)
        {
            LogServices();
            if (scene.name == "frontend")
            {
                var camera = new GameObject("Main Camera");
                camera.tag = "MainCamera";
                camera.AddComponent<Camera>();
            }

            if (!SceneRoots.TryGetValue(scene.name, out var classNames) && !MatchSceneRoots.TryGetValue(scene.name, out classNames))
            {
                return;
            }

            // As the engine loads a scene: every object is made first, with its fields set; then the
            // objects wake in the scene's order.
            SceneObjects.Clear();
            var gameObjects = new List<GameObject>();
            var activeObjects = new List<GameObject>();
            var components = new List<Component>();
            foreach (var root in classNames)
            {
                GameObject gameObject = null;
                foreach (var className in root.Split('+'))
                {
                    var type = Game.GetType(className);
                    if (type == null)
                    {
                        Console.WriteLine($"start: scene \"{scene.name}\": {className} is not in the build; not created");
                        continue;
                    }

                    if (gameObject == null)
                    {
                        gameObject = new GameObject(type.Name);
                        gameObject.SetActive(false);
                        gameObjects.Add(gameObject);
                        if (!InactiveRoots.Contains(className))
                        {
                            activeObjects.Add(gameObject);
                        }
                    }
                    components.Add(SceneObjects[className] = gameObject.AddComponent(type));
                    foreach (var companion in Companions.GetValueOrDefault(className) ?? Type.EmptyTypes)
                    {
                        var companionComponent = gameObject.AddComponent(companion);
                        if (companion.Assembly == Game)
                        {
                            components.Add(companionComponent);
                        }
                    }
                }
            }

            foreach (var component in components)
            {
                CreateSerializedObjects(component);
                SetSceneFields(component);
                CreateWidgets(component);
            }

            if (SceneObjects.TryGetValue("UI.UGUI.WindowManager", out var windowManager))
            {
                RegisterPanels(windowManager);
            }
            FillPrefabAssets();
            foreach (var gameObject in activeObjects)
            {
                gameObject.SetActive(true);
            }
            Console.WriteLine($"start: scene \"{scene.name}\" loaded; root objects: {string.Join(", ", gameObjects.ConvertAll(g => g.name))}");
        }

        /// <summary>
        /// Logs the game's services that are set: the static members of Core.Client and
        /// Core.SharedSingletons, and PhotonNet.This.
        /// </summary>
        private static void LogServices()
        {
            var set = new List<string>();
            foreach (var holder in new[] { "Core.Client", "Core.SharedSingletons", "PhotonNet" })
            {
                var type = Game.GetType(holder);
                foreach (var member in type.GetMembers(BindingFlags.Static | BindingFlags.Public))
                {
                    object value;
                    try
                    {
                        value = member is PropertyInfo property ? property.GetValue(null)
                            : member is FieldInfo field ? field.GetValue(null) : null;
                    }
                    catch (TargetInvocationException)
                    {
                        value = null;
                    }
                    if (value != null && !(value is UnityEngine.Object o && o == null))
                    {
                        set.Add(type.Name + "." + member.Name);
                    }
                }
            }
            Console.WriteLine(set.Count == 0 ? "start: no services set" : "start: services set: " + string.Join(", ", set));
        }

        /// <summary>
        /// As the engine's serializer does for a scene object: a serialized string, array, list or
        /// field of a plain [Serializable] class is never null.
        /// </summary>
        private static void CreateSerializedObjects(object component)
        {
            for (var type = component.GetType(); type != null && type.Assembly == Game; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.GetValue(component) != null)
                    {
                        continue;
                    }

                    var fieldType = field.FieldType;
                    if (fieldType == typeof(string))
                    {
                        field.SetValue(component, string.Empty);
                    }
                    else if (fieldType.IsArray)
                    {
                        field.SetValue(component, Array.CreateInstance(fieldType.GetElementType(), 0));
                    }
                    else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        field.SetValue(component, Activator.CreateInstance(fieldType));
                    }
                    else if (fieldType.IsClass && fieldType.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(fieldType)
                             && fieldType.GetConstructor(Type.EmptyTypes) != null)
                    {
                        field.SetValue(component, Activator.CreateInstance(fieldType));
                    }
                }
            }
        }

        /// <summary>
        /// Sets the serialized fields that the scene file would hold and that nothing else can set.
        /// </summary>
        private static void SetSceneFields(Component component)
        {
            switch (component.GetType().FullName)
            {
                case "Core.ScenesLoading.ScenesManagerClient":
                    SetField(component, "editorScenesManagers", SceneNameTable());
                    var fadeController = AddChild(component, "Assets.Scripts.RensaNor.Loading.FadeController");
                    SetField(component, "fadeController", fadeController);
                    SetField(component, "matchingUiController", AddChild(fadeController, "UI.UGUI.MatchingUIController"));
                    break;
                case "Assets.Scripts.RensaNor.Loading.FadeController":
                    // The loading screen's root canvas, which the matching screen shares, is off until shown.
                    SetField(component, "canvas", Child(component.transform, "Canvas").AddComponent<Canvas>());
                    ((Canvas)GetField(component, "canvas")).enabled = false;
                    var fadeAnimator = component.gameObject.AddComponent<Animator>();
                    fadeAnimator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("AnimatorControllers/Fade");
                    SetField(component, "selfAnimator", fadeAnimator);
                    break;
                case "UI.UGUI.MatchingUIController":
                    SetField(component, "parentCanvas", GetField(component.transform.parent.gameObject.GetComponent(Game.GetType("Assets.Scripts.RensaNor.Loading.FadeController")), "canvas"));
                    SetField(component, "matchingInfoPanel", AddChild(component, "UI.UGUI.MatchingInfoPanel", false));
                    break;
                case "UI.UGUI.MatchingInfoPanel":
                    // The mini game played while the match is searched for.
                    AddChild(component, "MiniGame.MiniGameCreator");
                    break;
                case "SettingsCtrl":
                    SetField(component, "loadSettings", true);
                    SetField(component, "loadBasicSettings", true);
                    var buildSettings = Array.CreateInstance(component.GetType().GetField("buildSettings").FieldType.GetElementType(), 1);
                    var bundle = buildSettings.GetValue(0);
                    SetField(bundle, "bundleId", Application.identifier);
                    buildSettings.SetValue(bundle, 0);
                    SetField(component, "buildSettings", buildSettings);
                    break;
                case "RateUs.RateUsManager":
                    // The times the rate-us window is shown before it rests for a year.
                    SetField(component, "сountShowRateUs", 3);
                    break;
                case "UI.UGUI.MatchButtonController":
                    // The lobby's play button starts the search.
                    var matchButton = AddChild(component, "UI.UGUI.InteractiveButtonHandler");
                    matchButton.name = "matchButton";
                    matchButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(Listener(component, "OnMatchGame"));
                    SetField(component, "matchButton", matchButton);
                    break;
                case "UI.UGUI.MatchTypeUISelector":
                    // A page for each match type, in the enum's order.
                    var scrollSnap = Child(component.transform, "Pages").AddComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>();
                    var pages = (System.Collections.IList)GetField(component, "matchTypeInfo");
                    var infoType = Game.GetType("UI.UGUI.MatchTypeInfo");
                    foreach (var matchType in Enum.GetValues(Game.GetType("Core.Matchmaking.MatchType")))
                    {
                        var info = Activator.CreateInstance(infoType);
                        infoType.GetField("page").SetValue(info, Child(scrollSnap.transform, matchType.ToString()));
                        infoType.GetField("MatchType").SetValue(info, matchType);
                        pages.Add(info);
                    }
                    SetField(component, "scrollSnap", scrollSnap);
                    break;
                case "Core.Matchmaking.PlayFabSessionController":
                    var connectionData = component.GetType().GetProperty("PlayFabConnectionData").GetValue(component);
                    SetField(connectionData, "BuildVersion", Application.version);
                    SetField(connectionData, "ServerVersion", Application.version);
                    // Matchmade play, with one cohort for every level.
                    SetField(component, "GameType", Enum.Parse(Game.GetType("Core.GameType.GameTypes"), "MatchMakedGame"));
                    var cohortsConfig = Asset("CohortsConfig");
                    var cohorts = Array.CreateInstance(Game.GetType("Core.Shared.CohortsSettings.Cohort"), 1);
                    var cohort = Activator.CreateInstance(cohorts.GetType().GetElementType());
                    SetField(cohort, "Name", "All");
                    SetField(cohort, "MaxLevel", int.MaxValue);
                    SetField(cohort, "MaxRank", int.MaxValue);
                    cohorts.SetValue(cohort, 0);
                    SetField(cohortsConfig, "Cohorts", cohorts);
                    SetField(component, "CohortsConfig", cohortsConfig);
                    break;
                case "Core.CustomNetworkManager":
                    SetField(component, "networkObjectPrefabsConfig", Asset("Core.Shared.GameLogic.Configs.NetworkObjectPrefabsConfig"));
                    break;
                case "Core.Shared.Factories.GameObjectsCacheSettings":
                    SetField(component, "GameObjectsClientCacheConfig", Asset("Core.Shared.Factories.GameObjectsCacheConfig"));
                    SetField(component, "ParticlesCacheConfig", Asset("Core.Shared.Factories.GameObjectsCacheConfig"));
                    SetField(component, "SkinnedMeshUnitCacheConfig", Asset("Core.Shared.Factories.GameObjectsCacheConfig"));
                    SetField(component, "SoundEffectsConfig", SoundEffectsConfig());
                    break;
                case "Core.Shared.GameLogic.Aspects.Configs.ConfigsContainer":
                    SetField(component, "gameObjectContainerPrefab", Prefab("Core.Shared.GameLogic.Aspects.Configs.GameConfigsContainer").gameObject);
                    break;
                default:
                    SetMatchSceneFields(component);
                    break;
            }
            SetSocialSceneFields(component);
            SetShopSceneFields(component);
            SetProgressSceneFields(component);
            SetTutorialSceneFields(component);
        }

        /// <summary>
        /// Each part of the game sets its own objects' scene values in its file (start/Menu.Social.cs,
        /// start/Menu.Shop.cs, start/Menu.Progress.cs, start/TutorialScenes.cs; the match scenes in
        /// start/MatchScenes.cs).
        /// </summary>
        static partial void SetSocialSceneFields(Component component);

        static partial void SetShopSceneFields(Component component);

        static partial void SetProgressSceneFields(Component component);

        static partial void SetTutorialSceneFields(Component component);

        /// <summary>
        /// WindowManager's lists as the scene holds them, once the scene's objects are made: a panel for
        /// each PanelType, of the class that WindowsContainer finds on it (the object made for another
        /// panel's field, else a root of its own that the code shows), and the popup windows that the
        /// code queues, each with its own id.
        /// </summary>
        private static void RegisterPanels(Component windowManager)
        {
            var panels = (System.Collections.IList)GetField(windowManager, "managedPanels");
            var entryType = Game.GetType("UI.UGUI.PanelTypeEntry");
            var windowType = Game.GetType("UI.UGUI.WindowsContainer").GetMethod("GetWindowTypeByEntryType", BindingFlags.Static | BindingFlags.NonPublic);
            foreach (var panelType in Enum.GetValues(Game.GetType("UI.UGUI.PanelType")))
            {
                var entry = Activator.CreateInstance(entryType);
                entryType.GetField("type").SetValue(entry, panelType);
                entryType.GetField("panelGameObject").SetValue(entry, SceneObjectOrRoot((Type)windowType.Invoke(null, new[] { panelType })).gameObject);
                panels.Add(entry);
            }

            var windows = (List<GameObject>)GetField(windowManager, "managedWindows");
            foreach (var className in ManagedWindows)
            {
                var window = SceneObjectOrRoot(Game.GetType(className));
                // Each window has its own id, by which the manager marks it shown.
                if (string.IsNullOrEmpty((string)GetField(window, "windowId")))
                {
                    SetField(window, "windowId", window.GetType().Name);
                }
                if (WindowQueueValues.TryGetValue(className, out var queueValues))
                {
                    SetField(window, "showMoment", Enum.Parse(Game.GetType("UI.UGUI.WindowShowMoment"), queueValues.Moment));
                    SetField(window, "windowPriority", queueValues.Priority);
                    SetField(window, "maxWindowsStackSizeToShow", queueValues.LastPlace);
                }
                windows.Add(window.gameObject);
            }
        }

        /// <summary>
        /// The scene's object of a class, else a new root holding it, inactive until the code shows it.
        /// </summary>
        private static Component SceneObjectOrRoot(Type type)
        {
            foreach (Component component in Resources.FindObjectsOfTypeAll(type))
            {
                if (component.transform.root != Assets())
                {
                    return component;
                }
            }
            return AddChild(null, type, false);
        }

        /// <summary>
        /// The prefab assets under Resources that the code loads, with the widgets of their
        /// components, made by the rule of the scene objects (a prefab file names only its components).
        /// </summary>
        private static void FillPrefabAssets()
        {
            var resources = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (var file in System.IO.Directory.GetFiles(resources, "*.prefab", System.IO.SearchOption.AllDirectories))
            {
                var path = System.IO.Path.ChangeExtension(System.IO.Path.GetRelativePath(resources, file), null).Replace('\\', '/');
                foreach (var component in Resources.Load<GameObject>(path).GetComponents<MonoBehaviour>())
                {
                    CreateSerializedObjects(component);
                    CreateWidgets(component);
                }
            }
        }

        /// <summary>
        /// The scene-name table of ScenesManagerClient, from the code's own constants
        /// (GlobalConstants.LoadingController).
        /// </summary>
        private static Array SceneNameTable()
        {
            var entryType = Game.GetType("Core.ScenesLoading.EditorSceneManager");
            var sceneType = Game.GetType("Core.ScenesLoading.SceneType");
            var constants = Game.GetType("Core.GlobalConstants+LoadingController");
            var pairs = new[]
            {
                ("MainMenu", "MainMenuScene"),
                ("PreloadingScene", "PreloadingScene"),
                ("DeathMatchForestShared", "DeathMatchScene"),
                ("CapturePointsShared", "CapturePointsScene"),
                ("WaterDefenceShared", "WaterDefenceScene"),
                ("TutorialDeathmatch", "DeathMatchTutorialScene"),
                ("TutorialDeathMatchSchematic", "SchematicTutorialDeathMatchScene"),
                ("TutorialWaterDefence", "WaterDefenceTutorialScene"),
                ("TutorialWaterDefenceSchematic", "SchematicWaterDefenceTutorialScene"),
            };
            var table = Array.CreateInstance(entryType, pairs.Length);
            for (var i = 0; i < pairs.Length; i++)
            {
                var entry = Activator.CreateInstance(entryType);
                var sceneName = (string)constants.GetField(pairs[i].Item2).GetValue(null);
                entryType.GetField("Name").SetValue(entry, pairs[i].Item1);
                entryType.GetField("SceneType").SetValue(entry, Enum.Parse(sceneType, pairs[i].Item1));
                entryType.GetField("Scene").SetValue(entry, sceneName);
                table.SetValue(entry, i);
            }
            return table;
        }

        /// <summary>
        /// A config asset that the scene refers to: a blank one, with its serialized lists empty.
        /// </summary>
        private static ScriptableObject Asset(string className)
        {
            var asset = ScriptableObject.CreateInstance(Game.GetType(className));
            CreateSerializedObjects(asset);
            return asset;
        }

        /// <summary>
        /// A prefab that the scene refers to, holding one component with its serialized lists empty.
        /// It is kept under an inactive object, so its scripts don't run until it is instantiated, as
        /// with the engine's prefab assets.
        /// </summary>
        private static Component Prefab(string className)
        {
            return AddChild(Assets(), Game.GetType(className));
        }

        /// <summary>
        /// The scene's objects under a component, by one rule for every serialized field that is
        /// still empty: a game object or an engine component (text, input field, button, ...) gets a
        /// child holding it; one of the game's own components is the one of that class above it or
        /// among the scene's roots, else a child holding it, made the same way. A field named as a prefab gets its object kept inactive, as the engine keeps prefab
        /// assets, until the code instantiates it. The game objects and engine components that a
        /// plain [Serializable] class of the component holds are made the same way.
        /// </summary>
        private static void CreateWidgets(Component owner)
        {
            for (var type = owner.GetType(); type != null && type.Assembly == Game; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var fieldType = field.FieldType;
                    if ((!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.IsNotSerialized
                        || field.GetValue(owner) != null || fieldType.IsAbstract || EmptyFields.Contains(field.Name))
                    {
                        continue;
                    }
                    if (typeof(ScriptableObject).IsAssignableFrom(fieldType) && fieldType.Assembly == Game)
                    {
                        field.SetValue(owner, Asset(fieldType.FullName));
                        continue;
                    }
                    if (fieldType != typeof(GameObject) && !typeof(Component).IsAssignableFrom(fieldType))
                    {
                        continue;
                    }

                    field.SetValue(owner, Widget(owner, fieldType, field.Name));
                }
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.GetCustomAttribute<SerializeField>() != null) && !field.IsNotSerialized
                        && field.FieldType.IsClass && field.FieldType.IsSerializable && field.FieldType.Assembly == Game
                        && !typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) && field.GetValue(owner) != null)
                    {
                        CreatePlainWidgets(owner, field.Name);
                    }
                }
            }
        }

        /// <summary>
        /// The engine components and game objects held in a plain [Serializable] class of a component,
        /// each a child of the component, as the scene file holds them.
        /// </summary>
        private static void CreatePlainWidgets(Component owner, string name)
        {
            var plain = GetField(owner, name);
            foreach (var field in plain.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if ((field.IsPublic || field.GetCustomAttribute<SerializeField>() != null) && field.GetValue(plain) == null
                    && (field.FieldType == typeof(GameObject) || (typeof(Component).IsAssignableFrom(field.FieldType) && field.FieldType.Assembly != Game)))
                {
                    field.SetValue(plain, Widget(owner, field.FieldType, name + field.Name));
                }
            }
        }

        private static object Widget(Component owner, Type type, string name)
        {
            var prefab = name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
            var parent = prefab ? Assets() : owner.transform;
            if (type.Assembly == Game)
            {
                return (prefab ? null : SceneObject(owner, type)) ?? AddChild(parent, type);
            }
            if (prefab && PrefabComponents.TryGetValue(name, out var className))
            {
                return Prefab(className).gameObject;
            }
            var child = Child(parent, name);
            if (type == typeof(GameObject) && name.EndsWith("Button", StringComparison.Ordinal))
            {
                // An object named as a button is one.
                child.AddComponent<UnityEngine.UI.Button>();
            }
            return type == typeof(GameObject) ? child : (object)child.AddComponent(type);
        }

        /// <summary>
        /// The scene's component of a class that an object refers to: the one on the object or above
        /// it, else one of the scene's objects.
        /// </summary>
        private static Component SceneObject(Component owner, Type type)
        {
            foreach (var component in owner.gameObject.GetComponentsInParent(type, true))
            {
                return component;
            }
            foreach (var component in SceneObjects.Values)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>
        /// The inactive object that holds the prefab assets, as the engine keeps them out of the scene.
        /// </summary>
        private static Transform Assets()
        {
            if (assets == null)
            {
                assets = new GameObject("Prefabs");
                assets.SetActive(false);
                GameObject.DontDestroyOnLoad(assets);
            }
            return assets.transform;
        }

        private static GameObject assets;

        private static Component AddChild(Component parent, string className, bool active = true)
        {
            var type = Game.GetType(className);
            if (type == null)
            {
                Console.WriteLine($"start: {className} is not in the build; not created");
                return null;
            }
            var child = AddChild(parent.transform, type);
            child.gameObject.SetActive(active);
            return child;
        }

        /// <summary>
        /// A child object holding one of the game's components, with its serialized fields as the
        /// scene holds them; as the scene's UI objects, it has a RectTransform. It is made inactive and woken, if its parents are active, once it is whole.
        /// </summary>
        private static Component AddChild(Transform parent, Type type, bool active = true)
        {
            var child = new GameObject(type.Name, typeof(RectTransform));
            child.SetActive(false);
            child.transform.SetParent(parent);
            if (Companions.TryGetValue(type.FullName, out var companions))
            {
                foreach (var companion in companions)
                {
                    if (companion.Assembly == Game)
                    {
                        AddComponent(child, companion.FullName);
                    }
                    else
                    {
                        child.AddComponent(companion);
                    }
                }
            }
            var component = child.AddComponent(type);
            if (parent == null)
            {
                SceneObjects[type.FullName] = component;
            }
            CreateSerializedObjects(component);
            SetSceneFields(component);
            CreateWidgets(component);
            child.SetActive(active);
            return component;
        }

        private static void AddComponent(GameObject gameObject, string className)
        {
            var component = gameObject.AddComponent(Game.GetType(className));
            CreateSerializedObjects(component);
            CreateWidgets(component);
        }

        private static GameObject Child(Transform parent, string name)
        {
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent);
            return child;
        }

        /// <summary>
        /// A button's listener that calls a method of a scene object, as the scene file wires it.
        /// </summary>
        internal static UnityEngine.Events.UnityAction Listener(Component target, string method)
        {
            return (UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), target, method);
        }

        private static object GetField(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
        }

        private static void SetField(object target, string name, object value)
        {
            var field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            field.SetValue(target, value);
        }
    }

    /// <summary>
    /// A listener that the scene file keeps on a button (the engine's persistent listener): it is added
    /// when the button wakes, so that the copy of a prefab calls its own copy of the target.
    /// </summary>
    public class ButtonListener : MonoBehaviour
    {
        public Component target;
        public string method;

        /// <summary>
        /// Keeps a listener on a button that calls the target's method.
        /// </summary>
        public static void Add(GameObject button, Component target, string method)
        {
            var listener = button.AddComponent<ButtonListener>();
            listener.target = target;
            listener.method = method;
        }

        private void Awake()
        {
            GetComponent<UnityEngine.UI.Button>().onClick.AddListener(Program.Listener(target, method));
        }
    }
}

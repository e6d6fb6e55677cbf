using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServerStandIn;
using SolleTia.BackEnd;
using PlayFab.Internal;
using UI.UGUI;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Puts the engine stand-in and the outside services back to an empty world, with saved data in a
    /// fresh folder, before a test.
    /// </summary>
    public static class TestWorld
    {
        public static void Reset()
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH",
                Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
            LocalGameServer.Stop();
            FrameLoop.Reset();
            PlayFabStandIn.Reset();
            PlayerPrefs.DeleteAll();
            // As in a new process: no hero chosen yet (one chosen would send a new player to the intro).
            PlayFabEquipmentCtrl.OnLogOut();
            EquipmentManager.OnLogOut();
            // ... and no hero grant counted, as the logout leaves it (the last account's would hide the hero choice).
            typeof(PlayFabCharacterCtrl).GetField("characterGrantInfo", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // ... no game being played or cached yet, and no offers popup shown this session.
            Core.Client.StatusManager.SetStatus(Shared.UnityHelpers.ClientStatusType.StateUndefined);
            Core.Client.CachedGamesHandler.CachedServers.Clear();
            typeof(UI.UGUI.Offers.OffersPopupPanel).GetProperty("FirstPopupShowed").SetValue(null, false);
            // ... no match won or best player's bonus yet (a won match's rate-us window stands before the popups).
            RateUs.RateUsManager.WinGame = false;
            RateUs.RateUsManager.BestPlayer = false;
            // ... and no match type chosen (a rules tutorial's choice sends the lobby straight to a match).
            Core.MatchTypeHandler.CurrentMatchTypeHandler.UpdateLockedState(false);
            Core.MatchTypeHandler.CurrentMatchTypeHandler.SetMatchType(Core.Matchmaking.MatchType.Any);
        }

        /// <summary>
        /// The program started as a player starts it, in an empty world: the guest signs in, the
        /// profile loads and the menu shows.
        /// </summary>
        public static void Menu()
        {
            Reset();
            SignIn();
        }

        /// <summary>
        /// Runs the program until the guest has signed in and the menu shows; returns the player id.
        /// </summary>
        public static string SignIn()
        {
            global::Start.Program.Run(150);
            return PlayFabCtrl.PlayFabId;
        }

        /// <summary>
        /// At the hero choice, takes the hero that it offers first with its button, as a new player does, and
        /// runs until the lobby shows.
        /// </summary>
        public static void PickHero()
        {
            Widget<UnityEngine.UI.Button>(WindowManager.GetWindow<CharacterSelectionPanel>(), "PickButton").onClick.Invoke();
            RunUntil(() => WindowManager.GetWindow<MatchGamePanel>().gameObject.activeInHierarchy);
        }

        /// <summary>
        /// A player past the intro and the first battle takes the hero offered first; runs until the lobby shows.
        /// </summary>
        public static void Lobby()
        {
            TutorialManager.FinishTutorialPart(TutorialType.TutorialIntro);
            TutorialManager.FinishTutorialPart(TutorialType.TutorialCombat);
            PickHero();
        }

        /// <summary>
        /// Runs an action and returns the number of exceptions (or log entries of the type given) that the code logged meanwhile.
        /// </summary>
        public static int Exceptions(Action action, LogType counted = LogType.Exception)
        {
            var exceptions = 0;
            Application.LogCallback onLog = (text, stack, type) => exceptions += type == counted ? 1 : 0;
            Application.logMessageReceived += onLog;
            try
            {
                action();
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }
            return exceptions;
        }

        /// <summary>
        /// Opens a menu panel as its button does, and returns the panel's component.
        /// </summary>
        public static T Open<T>(PanelType type) where T : MonoBehaviour
        {
            WindowManager.PushPanel(type);
            FrameLoop.Run(2);
            return WindowManager.GetWindow<T>();
        }

        /// <summary>
        /// A panel's widget, found by the name that the start gives it (its field's name).
        /// </summary>
        public static T Widget<T>(Component panel, string name) where T : Component
        {
            return panel.transform.Find(name).GetComponent<T>();
        }

        /// <summary>
        /// Signs out and, from the login panel, in again as a new guest; returns the player id.
        /// </summary>
        public static string NewGuest()
        {
            SignOut().OnNewDeviceIdLogin();
            RunUntil(PhotonChatCtrl.IsReady);
            FrameLoop.Run(5);
            return PlayFabCtrl.PlayFabId;
        }

        /// <summary>
        /// Back to the login panel: the settings' sign-out button, and yes in the window that asks
        /// (a guest's own window warns that a guest account can't be signed into again).
        /// </summary>
        public static UserPanel SignOut()
        {
            Open<SettingsPanel>(PanelType.SettingsPanel).OnTapLogOutBUtton();
            FrameLoop.Run(1);
            Shown<NotificationViewHandler>().OnButtonYesPressed();
            FrameLoop.Run(2);
            return WindowManager.GetWindow<UserPanel>();
        }

        /// <summary>
        /// The window of a class that shows now, the last one shown.
        /// </summary>
        public static T Shown<T>() where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>().Last();
        }

        /// <summary>
        /// Runs frames until the condition holds, as the back end answers on later frames (at most 300,
        /// ten seconds).
        /// </summary>
        public static void RunUntil(Func<bool> condition)
        {
            for (var frame = 0; frame < 300 && !condition(); frame++)
            {
                FrameLoop.RunFrame();
            }
        }

        /// <summary>
        /// Sets a serialized field, as a scene file sets it.
        /// </summary>
        public static void Set(object target, string name, object value)
        {
            Field(target, name).SetValue(target, value);
        }

        public static object Get(object target, string name)
        {
            return Field(target, name).GetValue(target);
        }

        private static FieldInfo Field(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                {
                    return field;
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }
    }
}

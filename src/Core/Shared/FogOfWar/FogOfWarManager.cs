/*
 * A Unity component that owns the fog controller for a scene, runs its worker thread and drives it
 * from Update. Awake builds the controller from the level size, offset and scale, loads the
 * resistance texture, publishes the controller through the static FogController and starts the
 * worker. Every RefreshFogTimeout seconds, Update syncs the local user's team and, if the worker
 * is idle, prepares and signals the next pass. A networked integer is registered for serialization
 * and forwarded to the controller whenever it changes.
 */
using System.Threading;
using Core.Shared.GameLogic.Aspects;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Shared.UnityHelpers.NetworkExtension;

namespace Core.Shared.FogOfWar
{
    [ExecuteInEditMode]
    public class FogOfWarManager : NetworkBehaviourSmartSerializer
    {
        private FogOfWarController fogOfWarController;
        private Thread fogThread;
        private UpdateTimeout updateTimeout;

        public const string PathToFogTexturesFolder = "Assets/SolleTiaSharedAssets/Textures/FogOfWar/";
        /// <summary>
        /// Seconds between the fog passes that Update requests.
        /// </summary>
        private const float RefreshFogTimeout = 0.2f;

        [SerializeField] public int LevelWidth = 128;
        [SerializeField] public int LevelHeight = 128;

        [SerializeField] public float RevealSpeed = 15;

        [SerializeField] public float CoverSpeed = 5;

        [SerializeField] public float FogScale = 1;

        public SerializableInt HashSetTeams = new SerializableInt(0);
        public Texture2D Resistence;

        /// <summary>
        /// Built from the active scene's name plus a fixed suffix.
        /// </summary>
        public static string ResitenceMapName => SceneManager.GetActiveScene().name + "_ResistanceMap.png";

        /// <summary>
        /// Holds the controller from Initialize until OnDestroy clears it, so readers must expect
        /// null.
        /// </summary>
        public static IFogOfWarController FogController { get; private set; }

        public Vector3 CalculateScaledOffset()
        {
            // The grid origin is the transform position plus half the level; at the origin a 128 ×
            // 128 level gives (64, 0, 64), so world x = -64 maps to cell 0.
            var centerPoint = transform.position;
            centerPoint.x += LevelWidth * 0.5f;
            centerPoint.z += LevelHeight * 0.5f;
            return centerPoint;
        }

        [UsedImplicitly]
        private void Awake()
        {
            Initialize();
            // Speeds are multiplied by 10 before they reach the worker. StartFog never returns, so
            // the thread lives until OnDestroy interrupts it.
            fogThread = new Thread(() =>
            {
                try
                {
                    fogOfWarController.StartFog(RevealSpeed * 10, CoverSpeed * 10);
                }
                catch (ThreadInterruptedException)
                {
                }
            }) { IsBackground = true };
            fogThread.Start();
            updateTimeout = new UpdateTimeout(RefreshFogTimeout);

            // The worker thread is already running when the component is disabled here; after
            // that, Update is no longer called.
            if (!SettingsCtrl.fogEnabled)
                enabled = false;
        }

        [UsedImplicitly]
        private void Update()
        {
            // updateTimeout is created in Awake, so the null check keeps Update from acting before
            // that.
            if (updateTimeout?.CheckAndReset() ?? false)
            {
                if (Client.Game.Data.Users.HasCurrent)
                    fogOfWarController.LocalUserTeam = Client.Game.Data.Users.GetCurrent().InGameUserModel.Team;

                if (!fogThread.IsAlive)
                    Debug.LogErrorSomeMagic("FogOfWar Thread is dead!!!");

                // Prepares and signals only when the worker has reported idle, so each pass starts
                // from a freshly prepared buffer.
                if (!fogOfWarController.InProgress)
                {
                    fogOfWarController.PrepareFogForUpdate();
                    fogOfWarController.UpdateFog();
                }
            }
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            // Interrupting the worker raises ThreadInterruptedException at its next wait, which
            // lies outside StartFog's try, so it reaches the empty catch in Awake and the thread
            // ends.
            fogThread?.Interrupt();
            FogController = null;
        }
        
        private void Initialize()
        {
            fogOfWarController = new FogOfWarController(LevelWidth, LevelHeight);
            // Offset, center and scale must be set before any visibility query, since queries read
            // them on every call.
            fogOfWarController.FogOffset = CalculateScaledOffset();
            fogOfWarController.FogCenter = transform.position;
            fogOfWarController.FogScale = FogScale;

            SetResistanceMap(ResitenceMapName);

            FogController = fogOfWarController;
        }

        public void SetResistanceMap(string resistenceMapName)
        {
            // Loads the assigned Resistence texture into the grid pixel by pixel; without one,
            // nothing is loaded and a warning is logged.
            if (Resistence != null)
            {
                fogOfWarController.SetResistanceMap(Resistence.GetPixels32());
            }
            else
                Debug.LogWarning("Resistence map not assigned! Use Fog manually.");
        }

        public override void InitializeSerializableVariables()
        {
            // Registers HashSetTeams for network serialization and forwards every later value to
            // SynhAllFog.
            AddNewVariable(HashSetTeams);
            HashSetTeams.OnChangeValue += HashSetTeamsOnOnChangeValue;
        }

        private void HashSetTeamsOnOnChangeValue(int u)
        {
            fogOfWarController.SynhAllFog(u);
        }

        // ReSharper disable once UnusedMember.Local
        private void UNetVersion()
        {
        }

        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            // Serialization is left to the base class, and its result is passed through.
            var wroteSyncVars = base.OnSerialize(writer, forceAll);
            return wroteSyncVars;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }
    }
}

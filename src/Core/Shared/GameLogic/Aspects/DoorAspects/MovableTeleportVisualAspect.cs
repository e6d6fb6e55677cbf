/*
 * Slides a teleport visual along the owner's right axis in step with a boss spawner's respawn
 * timer, with move and stop sounds. StartAspect adds an AudioSource once, creates the configured
 * visual objects, takes the first as pivot and computes the end point. Update finds the spawner by
 * config on first use, then each frame eases a 0–1 progress toward the clamped respawn-time
 * fraction and places the pivot that fraction of MovingValue back from the end point. The
 * spawner's spawned flag starts or stops particles on the pivot's children. Release unhooks the
 * spawner and halts Update until StartAspect runs again.
 */
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.DoorAspects
{
    public class MovableTeleportVisualAspect : BaseVisualAspect
    {
        /// <summary>
        /// End of the slide, ToPointOffset along transform.right from the owner; the pivot sits
        /// here at progress 0.
        /// </summary>
        private Vector3 destinationPoint;

        /// <summary>
        /// Gates Update; false until StartAspect finds created objects, and again after Release.
        /// </summary>
        private bool isStarted;
        private Transform teleportPivot;
        
        private IBossSpawnerAspect bossSpawnerController;
        /// <summary>
        /// Displayed progress: the respawn time as a fraction of TimeToMove, from 0 to 1.
        /// </summary>
        private float currentClampValue;

        private AudioSource selfSource;

        /// <summary>
        /// True after the move loop starts, until the stop clip replaces it.
        /// </summary>
        private bool isMoving;
        
        private MovableTeleportVisualAspectConfig Config =>
            GetConfig<MovableTeleportVisualAspectConfig>();

        public override void StartAspect()
        {
            base.StartAspect();
            // The AudioSource is added only once, so a restarted aspect reuses it.
            if (selfSource == null)
            {
                selfSource = gameObject.AddComponent<AudioSource>();
                selfSource.outputAudioMixerGroup = Config.MixerGroup;
            }
            
            CreateVisualObjects(Config.ObjectsForInstantiate);

            isStarted = true;
            // With no created objects there is no pivot, so Update stays disabled.
            if (CreatedObjects.Count == 0)
            {
                Debug.LogErrorVisuals("Instantiated objects in teleport are null!!!");
                isStarted = false;
                return;
            }

            teleportPivot = CreatedObjects[0].transform;

            destinationPoint = transform.position + transform.right * Config.ToPointOffset;
        }

        [UsedImplicitly]
        protected void Update()
        {
            if (!isStarted)
                return;

            // Until the spawner is found, the lookup repeats every frame and logs an error on each
            // failure.
            if (bossSpawnerController == null)
            {
                bossSpawnerController = Client.Game.Data.ModeData.ObjectsContainer
                    .GetFirstObjectByConfig(Config.BossSpawnerConfig)?
                    .GetActiveAspect<IBossSpawnerAspect>();

                if (bossSpawnerController == null)
                {
                    Debug.LogError("Error while try take boss spawner config!!!");
                    return;
                }
                
                bossSpawnerController.OnSpawnedValueChanged += OnBossSpawnedValueChanged;

                // The first placement snaps without sound. For example, RespawnTime 3 with
                // TimeToMove 6 gives 0.5, so the pivot starts half of MovingValue back. Times
                // above TimeToMove clamp to 1, and below 0 to 0.
                currentClampValue = Mathf.Clamp(bossSpawnerController.RespawnTime, 0, Config.TimeToMove) /
                                    Config.TimeToMove;
                teleportPivot.position = destinationPoint - transform.right * currentClampValue * Config.MovingValue;
            }
            else
            {
                var needClampValue = Mathf.Clamp(bossSpawnerController.RespawnTime, 0, Config.TimeToMove) /
                                     Config.TimeToMove;
                
                // Exact equality works because MoveTowards returns the target itself once it is
                // within one step.
                if (needClampValue == currentClampValue)
                {
                    // When progress stops, the stop clip replaces the loop once.
                    if (isMoving)
                    {
                        selfSource.loop = false;
                        selfSource.clip = Config.StopClip;
                        selfSource.Play();

                        isMoving = false;
                    }
                }
                else
                {
                    // While the stop clip is still playing the loop isn't started, although the
                    // pivot still moves.
                    if (!selfSource.isPlaying)
                    {
                        selfSource.loop = true;
                        selfSource.clip = Config.MoveLoopClip;
                        selfSource.spatialBlend = 2;
                        selfSource.Play();
                        
                        isMoving = true;
                    }

                    // PursueValue is a per-frame step, not scaled by frame time; for example, a
                    // step of 0.01 takes 50 frames to cover 0.5.
                    currentClampValue = Mathf.MoveTowards(currentClampValue, needClampValue, Config.PursueValue);
                    teleportPivot.position = destinationPoint - transform.right * currentClampValue * Config.MovingValue;
                }
            }
        }

        private void OnBossSpawnedValueChanged(bool value)
        {
            // Enumerating a Transform yields its direct children; only those with a ParticleSystem
            // are affected.
            foreach (Transform teleport in teleportPivot.transform)
            {
                var particle = teleport.gameObject.GetComponent<ParticleSystem>();

                if(particle != null)
                    if (value)
                        particle.Play();
                    else
                        particle.Stop();
            }
        }

        public override void Release()
        {
            base.Release();
            if(bossSpawnerController != null)
                bossSpawnerController.OnSpawnedValueChanged -= OnBossSpawnedValueChanged;
            bossSpawnerController = null;
            isStarted = false;
        }
    }
}

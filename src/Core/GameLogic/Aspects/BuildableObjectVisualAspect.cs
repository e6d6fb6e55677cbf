/*
 * Shows an object while it is being built. When building begins it spawns a shell and the
 * configured prefabs. Every frame it then raises them from YOffset below their spot and scales
 * them from StartScale to FinishScale as progress grows. Progress comes from the build aspect's
 * TotalCreationTime and a local countdown seeded from its CreationTime. When building finishes,
 * the shell and prefabs go back to the cache and the owner's visual aspect is switched to
 * TowerVisualAspect. A looping build sound plays from an AudioSource added at start and destroyed
 * on release.
 */
using static Core.Client;
using Core.Shared.GameLogic.Aspects.BuildableObjects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Visual;
using JetBrains.Annotations;
using UnityEngine;
using ColorShift = Core.FogOfWar.Faders.ColorShift;

namespace Core.GameLogic.Aspects
{
    public partial class BuildableObjectVisualAspect : BaseVisualAspect
    {
        /// <summary>
        /// Computed once in StartAspect: scale = StartScale + scaleDifference × progress.
        /// </summary>
        private Vector3 scaleDifference;

        IVisualObject shellObject;
        IBuildableObjectAspect creatableTowerAspect;
        
        /// <summary>
        /// Blocks a second OnBeginCreation from spawning duplicate visuals while a build is
        /// running.
        /// </summary>
        bool isCreating;
        /// <summary>
        /// Remaining build time, counted down by Update.
        /// </summary>
        float creationTime;
        float creationPercantage;
        AudioSource selfSource;

        private BuildableObjectVisualAspectConfig Config
        {
            get { return GetConfig<BuildableObjectVisualAspectConfig>(); }
        }

        public override void StartAspect()
        {
            if (selfSource == null)
            {
                selfSource = gameObject.AddComponent<AudioSource>();
                selfSource.spatialBlend = 2f;
                selfSource.loop = true;
                selfSource.clip = Config.BuildSource;
                selfSource.outputAudioMixerGroup = Config.MixerGroup;
                selfSource.Play();
            }

            // Example: StartScale (0.5,0.5,0.5) and FinishScale (1,1,1) give a difference of 0.5
            // on each axis.
            scaleDifference = Config.FinishScale - Config.StartScale;
        }

        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();
            creatableTowerAspect = Owner.GetActiveAspect<IBuildableObjectAspect>();

            if (creatableTowerAspect != null)
            {
                creatableTowerAspect.OnBeginCreation += OnBeginCreation;
                creatableTowerAspect.OnFullyCreated += OnFullyCreated;
            }
        }

        public override void Release()
        {
            base.Release();
            DestroyShell();
            if (creatableTowerAspect != null)
            {
                creatableTowerAspect.OnBeginCreation -= OnBeginCreation;
                creatableTowerAspect.OnFullyCreated -= OnFullyCreated;
            }
            Destroy(selfSource);
            isCreating = false;
        }

        private void OnBeginCreation()
        {
            if (isCreating)
            {
                return;
            }

            isCreating = true;
            creationTime = creatableTowerAspect.CreationTime;
            // Reset first because GetCreationPercentage returns 1 at once when the stored value is
            // already 1, for example from an earlier build.
            creationPercantage = 0;
            creationPercantage = GetCreationPercentage();
            CreateShell();

            CreateVisualObjects(Config.ObjectsForInstantiate);

            foreach (var createdObject in CreatedObjects)
            {
                // Example: with YOffset 2 and progress 0.25, objects start 1.5 units below the
                // aspect's position.
                createdObject.transform.position = transform.position - new Vector3(0, Config.YOffset * (1 - creationPercantage),0);
                createdObject.transform.localScale = Config.StartScale + scaleDifference * creationPercantage;
            }
        }

        //после создания визуала префаба он больше не нуждается в этой визуалке и заменяется на другую.
        private void OnFullyCreated()
        {
            isCreating = false;
            DestroyShell();
            SendToCacheCreatedObjects();
            // Hands visuals over to the tower aspect, which replaces this one as the active
            // visual.
            Owner.SetActiveAspect<IVisualAspect, TowerVisualAspect>();
        }

        private void CreateShell()
        {
            if (shellObject == null)
            {
                shellObject = Game.GameObjectFactory.CreateObject(transform.position, transform.rotation, Config.ShellObject);
                Owner.VisualRootTransform.AddChild(shellObject);
            }
        }

        private void DestroyShell()
        {
            if (shellObject != null)
            {
                shellObject.Parent = null;
                Game.GameObjectFactory.SendToCache(shellObject);
                shellObject = null;
            }
        }

        [UsedImplicitly]
        protected void Update()
        {
            if (!isCreating)
            {
                return;
            }

            creationPercantage = GetCreationPercentage();

            Vector3 position = transform.position - new Vector3(0, Config.YOffset * (1 - creationPercantage),0);

            // The countdown advances after progress is read, so progress lags one frame behind the
            // timer.
            creationTime -= Time.deltaTime;

            foreach (var createdObject in CreatedObjects)
            {   
                // The step is deltaTime, so objects move at most one unit per second toward the
                // rising target.
                createdObject.transform.position = Vector3.MoveTowards(createdObject.transform.position, position, Time.deltaTime);
                createdObject.transform.localScale = Config.StartScale + scaleDifference * creationPercantage;
            }
        }

        private float GetCreationPercentage()
        {
            if (creationPercantage >= 1f)
            {
                return 1f;
            }

            // Without a build aspect or with a non-positive total, the build counts as finished.
            if (creatableTowerAspect == null || creatableTowerAspect.TotalCreationTime <= 0)
            {
                return 1f;
            }

            // Example: total 10 and remaining 4 give (10 − 4) / 10 = 0.6; Clamp01 keeps the result
            // within 0..1 once the countdown goes negative.
            return Mathf.Clamp01((creatableTowerAspect.TotalCreationTime - creationTime) / creatableTowerAspect.TotalCreationTime);
        }
    }
}

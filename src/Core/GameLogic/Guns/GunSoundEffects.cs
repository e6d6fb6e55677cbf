/*
 * Plays a gun's sounds as its fire phase changes, and keeps an ambient loop running while the gun
 * part is active and its owner is visible under fog of war. The constructor calls
 * AfterChangeOwner, which subscribes to the owner's fog-of-war visibility event and its destroy
 * event. From then on, visibility changes gate all playback through isVisible. Sounds that must be
 * stopped later are held as disposable handles: lastProccessAudio for the firing loop or the
 * reload sound, and ambientAudio for the ambient loop. Disposing a handle is how its sound is
 * stopped.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Visual.Guns;

namespace Core.GameLogic.Guns
{
    public class GunSoundEffects : GunVisualPartBase
    {
        public const string LAYER_EFFECTS_GUNS = "Effects.Guns";
        public const string LAYER_EFFECTS_GUNS_AMBIENT = "Effects.GunsAmbient";
        private GunSoundEffectsConfig Config { get; set; }

        /// <summary>
        /// Handle shared by the firing loop and the reload sound. It is disposed before being
        /// replaced, so only one of them plays at a time. It is also disposed on stop fire, on
        /// hide, on release and when the gun is disabled.
        /// </summary>
        private IDisposable lastProccessAudio;
        private IDisposable ambientAudio;
        private IFogOfWarActorAspect fogOfWarActor;
        /// <summary>
        /// Starts true, so an owner with no fog-of-war aspect is treated as visible.
        /// </summary>
        private bool isVisible = true;

        public GunSoundEffects(GunSoundEffectsConfig config, GunVisualObject gun) : base(gun, config)
        {
            Config = config;
            AfterChangeOwner();
        }

        protected override void BeforeOwnerDestroy()
        {
            if (Owner != null)
                OnOwnerDestroy(Owner);
        }

        protected override void AfterChangeOwner()
        {
            // If the owner has no active fog aspect, isVisible keeps its previous value and no
            // visibility handler is subscribed.
            fogOfWarActor = Owner.GetActiveAspect<IFogOfWarActorAspect>();
            if (fogOfWarActor != null)
            {
                fogOfWarActor.OnVisibleChanged += OnChangeVisible;
                isVisible = fogOfWarActor.IsVisible;
            }
            Owner.OnDestroy += OnOwnerDestroy;
            // Applies the current visibility at once, which also starts or stops the ambient loop
            // through SetAmbientSound.
            OnChangeVisible(isVisible);
        }

        private void OnOwnerDestroy(Shared.GameLogic.GameObjects.IGameObject owner)
        {
            // Removes both handlers, so a destroyed owner no longer calls into this part.
            if (fogOfWarActor != null)
                fogOfWarActor.OnVisibleChanged -= OnChangeVisible;
            owner.OnDestroy -= OnOwnerDestroy;
        }

        protected override void OnFirePhaseChanged(FirePhase newPhase)
        {
            // While hidden, no phase plays anything. Any firing loop was already stopped when
            // visibility turned false.
            if (!isVisible)
                return;
            try
            {
                switch (newPhase)
                {
                    case FirePhase.StartFire:
                        Client.Game.SoundFactory.PlayOneShot(Config.OnFireStart, Owner.gameObject, LAYER_EFFECTS_GUNS);
                        // Stops any earlier loop or reload sound before starting a new loop, so a
                        // repeated StartFire does not stack loops.
                        lastProccessAudio?.Dispose();
                        lastProccessAudio = Client.Game.SoundFactory.PlayLoop(Config.OnFireProccess, Owner.gameObject, LAYER_EFFECTS_GUNS);
                        break;

                    case FirePhase.StopFire:
                        lastProccessAudio?.Dispose();
                        Client.Game.SoundFactory.PlayOneShot(Config.OnFireStop, Owner.gameObject, LAYER_EFFECTS_GUNS);
                        break;

                    case FirePhase.StartAttack:
                        Client.Game.SoundFactory.PlayOneShot(Config.OnShot, Owner.gameObject, LAYER_EFFECTS_GUNS);
                        break;

                    case FirePhase.StartReloading:
                        lastProccessAudio?.Dispose();
                        // The reload sound takes the same handle as the firing loop, so stopping
                        // fire or hiding also cuts it short.
                        lastProccessAudio = Client.Game.SoundFactory.PlayOnce(Config.OnReloading, Owner.gameObject, LAYER_EFFECTS_GUNS);
                        break;
                }
            }
            catch (Exception)
            {
                // An exception from the sound factory is logged and the process sound is stopped.
                // The ambient loop is left as it is.
                Debug.LogError("Error while play gun sound!!!");
                lastProccessAudio?.Dispose();
            }
        }

        public void OnChangeVisible(bool value)
        {
            // Only hiding stops the process sound. Becoming visible again does not restart the
            // firing loop; it starts on the next StartFire.
            if (!value)
                lastProccessAudio?.Dispose();
            isVisible = value;
            SetAmbientSound();
        }

        protected override void OnRelease() => lastProccessAudio?.Dispose();

        protected override void OnActivate()
        {
            base.OnActivate();
            SetAmbientSound();
        }

        protected override void OnDisableGun()
        {
            lastProccessAudio?.Dispose();
            SetAmbientSound();
        }

        protected override void OnUpdate()
        { }

        protected void SetAmbientSound()
        {
            // While active and visible, each call disposes the old ambient handle and starts a
            // fresh loop, so repeated calls never stack ambient loops.
            if (IsActive && isVisible)
            {
                ambientAudio?.Dispose();
                ambientAudio = Client.Game.SoundFactory.PlayLoop(Config.OnAmbient, Owner.gameObject, LAYER_EFFECTS_GUNS_AMBIENT);
            }
            else
                ambientAudio?.Dispose();
        }
    }
}

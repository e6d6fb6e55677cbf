/*
 * Shows or hides the visual objects created from the config's ObjectsWhenActivated list so they
 * follow the owner's activated state.
 */
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.TrapAspects
{
    public class ActivatedVisualAspect : BaseVisualAspect
    {
        private IActivatedAspect activatedAspect;

        private ActivatedVisualAspectConfig Config
        {
            get { return GetConfig<ActivatedVisualAspectConfig>(); }
        }
        
        public override void StartAspect()
        {
            base.StartAspect ();

            // Objects are created in StartAspect, before AllAspectsStarted applies the first
            // state.
            CreateVisualObjects(Config.ObjectsWhenActivated);
        }

        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();
            activatedAspect = Owner.GetActiveAspect<IActivatedAspect>();
            if(activatedAspect != null)
            {
                activatedAspect.OnChangeActivate += OnChangeActivate;
                // Applies the current state at once, so objects start hidden when not activated;
                // without an IActivatedAspect, an error is logged and the objects stay as created.
                OnChangeActivate(activatedAspect.IsActivated);
            }
            else
            {
                Debug.LogError($"Для чего ты нарисовал ActivatedVisualAspect без ActivatedAspect у {Owner.gameObject.name}???");
            }
        }

        private void OnChangeActivate(bool stateActive)
        {
            // Each created object must be a MonoBehaviour for the cast to reach its GameObject.
            foreach (var visualObject in CreatedObjects)
            {
                (visualObject as MonoBehaviour).gameObject.SetActive(stateActive);
            }
        }
        
        public override void Release()
        {
            base.Release ();
            if (activatedAspect != null)
            {
                activatedAspect.OnChangeActivate -= OnChangeActivate;
            }
        }
    }
}

/*
 * Creates the configured trap visuals at start and hides them while the pressure trap is pressed,
 * showing them again when it is released. The trap is found in AllAspectsStarted as the owner's
 * trap aspect cast to a pressure trap; if there is none, an error is logged and no subscription is
 * made.
 */
using Core.GameLogic.Aspects;

using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.TrapAspects
{
    public class PressureTrapVisualAspect : BaseVisualAspect
    {
        private PressureTrapAspect pressureTrapAspect;

        private PressureTrapVisualAspectConfig Config => GetConfig<PressureTrapVisualAspectConfig>();

        public override void StartAspect()
        {
            base.StartAspect();

            CreateVisualObjects(Config.ObjectsForInstantiate);
        }

        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();

            // The lookup runs only while the field is still null, so a repeated call reuses the
            // found trap.
            if (pressureTrapAspect == null)
                pressureTrapAspect = Owner.GetActiveAspect<ITrapAspect>() as PressureTrapAspect;

            if (pressureTrapAspect == null)
            {
                Debug.LogErrorVisuals("Pressure trap aspect are null!");
                return;
            }

            pressureTrapAspect.OnPressed += OnPresureTrapPressed;
        }

        private void OnPresureTrapPressed(bool isPressed)
        {
            // Every created visual object is toggled together, for example pressed true hides them
            // all and false shows them again.
            foreach (var createdObject in CreatedObjects)
                (createdObject as MonoBehaviour).gameObject.SetActive(!isPressed);
        }
    }
}

/*
 * Shows or hides a minimap indicator's inherited content to mirror the boolean state of a
 * collidable object found by its config. Update polls the object container each frame until that
 * object appears. It then applies the object's current state, subscribes to state changes and
 * destruction, and disables itself to stop polling. Destruction re-enables the component, so a new
 * object with the same config is picked up.
 */
using Assets.Scripts.UI.MiniMap.Indicators;
using Core;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.CollidableObjects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Assets.Scripts.UI.MiniMap
{
    public class UIMinimapColliderInidicator : UIMiniMapIndicator
    {
        [SerializeField] private GameObjectConfig observerObjectConfig;
        private ICollidableObjectAspect observedDoor;
        private bool isObserverFinded;
        
        private void Start()
        {
            // A missing config disables the component so Update never polls.
            if(observerObjectConfig == null)
            {
                UnityEngine.Debug.LogError($"Observer object for minimap indicator are null!!! We need to set config in obseverObject value in game object {gameObject.name}");
                enabled = false;
            }
        }
        
        protected override void Update()
        {
            if (observedDoor == null)
            {
                var doorGameObject = Core.Client.Game.Data.ModeData.ObjectsContainer.GetFirstObjectByConfig(observerObjectConfig);
                if(doorGameObject == null)
                {
                    return;
                }

                observedDoor = doorGameObject.GetActiveAspect<ICollidableObjectAspect>();
                // observedDoor stays null, so the lookup and the error repeat on the next frame.
                if (observedDoor == null)
                {
                    UnityEngine.Debug.LogError("Observer door are null!!!");
                    return;
                }
                ShowInidicatorState(observedDoor.State);
                observedDoor.OnStateChanged += OnDoorStateChanged;
                doorGameObject.OnDestroy += OnDoorDestroy;

                enabled = false;
            }
        }

        private void OnDoorDestroy(IGameObject door)
        {
            // Clearing observedDoor and re-enabling the component lets Update look for a
            // replacement object.
            door.OnDestroy -= OnDoorDestroy;
            observedDoor = null;
            enabled = true;
        }

        private void OnDoorStateChanged(bool state)
        {
            ShowInidicatorState(state);
        }

        private void ShowInidicatorState(bool isEnabled)
        {
            content.SetActive(isEnabled);
        }

    }
}

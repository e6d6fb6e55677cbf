/*
 * Runs registered actions when the newest touch ray hits their game object. SubscribeToHit and
 * UnsubscribeToHit edit a dictionary of action lists. Each Update raycasts from the main camera
 * through the last touch and invokes the actions of every hit object that has subscribers.
 */
using System;
using System.Collections.Generic;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic
{
    public class GameObjectHitter
    {
        /// <summary>
        /// Raycasts stop at 100 world units.
        /// </summary>
        private const float maxRaycastDistance = 100;

        /// <summary>
        /// A key stays in the dictionary after its last action is removed; its empty list simply
        /// invokes nothing.
        /// </summary>
        private readonly Dictionary<IGameObject, List<Action>> subscribes;

        // Constuctor 

        public GameObjectHitter() => subscribes = new Dictionary<IGameObject, List<Action>>();

        // API methods 

        public void SubscribeToHit(IGameObject hittedObject, Action hittedAction)
        {
            if (!subscribes.ContainsKey(hittedObject))
                subscribes.Add(hittedObject, new List<Action>());

            // The same action can be added twice and then runs twice per hit.
            subscribes[hittedObject].Add(hittedAction);
        }

        public void UnsubscribeToHit(IGameObject hittedObject, Action hittedAction)
        {
            if (!subscribes.ContainsKey(hittedObject))
            {
                Debug.LogError("You try unsubcsribe missed IGameObject!");
                return;
            }

            // List.Remove drops only the first matching occurrence.
            subscribes[hittedObject].Remove(hittedAction);
        }

        // Logic

        public void Update()
        {
            // Forwards to the instance stored in Client.Game.GameObjectHitter, not necessarily
            // this one.
            Client.Game.GameObjectHitter.GetObjectInderMouse();
        }

        public void GetObjectInderMouse()
        {
            // Uses the last entry of Input.touches. With no touch the position is zero and the
            // method returns, as it also does for a touch exactly at screen origin.
            var touchPosition = Input.touches.Length > 0
                ? Input.touches[Input.touches.Length - 1].position
                : Vector2.zero;

            if (touchPosition == Vector2.zero)
                return;

            var ray = Camera.main.ScreenPointToRay(touchPosition);
            var hits = Physics.RaycastAll(ray, maxRaycastDistance);

            foreach (var hit in hits)
            {
                var gameObject = hit.collider.GetComponent<IGameObject>();
                if (gameObject != null && subscribes.ContainsKey(gameObject))
                {
                    // ToArray copies the list, so an action that subscribes or unsubscribes during
                    // the loop doesn't invalidate the enumeration.
                    foreach (var action in subscribes[gameObject].ToArray())
                        action?.Invoke();
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
    /// <summary>
    /// Calls the subscribed updates once a frame for monitors that poll their condition. Each
    /// subscriber is keyed by the object that subscribed it.
    /// </summary>
    public class ConditionMonitorUpdateHelper : MonoBehaviour
    {
        private static ConditionMonitorUpdateHelper helper;

        private readonly Dictionary<object, Action> updates = new Dictionary<object, Action>();
        private readonly List<Action> updatesToCall = new List<Action>();

        /// <summary>
        /// The helper lives on its own object that survives scene loads; it is made on first use.
        /// </summary>
        public static ConditionMonitorUpdateHelper GetHelper()
        {
            if (helper == null)
            {
                var helperObject = new GameObject(nameof(ConditionMonitorUpdateHelper));
                DontDestroyOnLoad(helperObject);
                helper = helperObject.AddComponent<ConditionMonitorUpdateHelper>();
            }

            return helper;
        }

        public void Subscribe(Action update, object key)
        {
            updates[key] = update;
        }

        public void Unsubscribe(Action update, object key)
        {
            if (updates.TryGetValue(key, out var subscribed) && subscribed == update)
            {
                updates.Remove(key);
            }
        }

        private void Update()
        {
            // A copy, so an update may unsubscribe itself or others.
            updatesToCall.Clear();
            updatesToCall.AddRange(updates.Values);
            foreach (var update in updatesToCall)
            {
                try
                {
                    update();
                }
                catch (Exception e)
                {
                    Debug.LogError("ConditionMonitorUpdateHelper: update failed\n" + e);
                }
            }
        }
    }
}

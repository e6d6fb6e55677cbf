/*
 * Holds a current status value and runs per-status handlers when it changes, logging each
 * transition. For enum types, handlers are keyed by every enum value, and several helpers read the
 * status as a ClientStatusType.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Core;

namespace Shared.UnityHelpers
{ 
    public class StatusManager<T> where T : struct, IComparable, IFormattable, IConvertible
    {
        private readonly Dictionary<T, Action> statusEventHandlers = new Dictionary<T, Action>();

        private T status;

        public StatusManager(T initialStatus)
        {
            status = initialStatus;

            // Only enums get preloaded handler slots. For any other T the dictionary stays empty,
            // so a real status change, RegisterServerEventHandler and UnregisterServerEventHandler
            // throw KeyNotFoundException on lookup.
            if (!typeof(T).IsEnum)
            {
                return;
            }

            foreach (T value in Enum.GetValues(typeof(T)))
            {
                // Each slot starts with a logging delegate, so it is not null unless handlers are
                // removed; the foreach variable is captured per iteration, so each delegate logs
                // its own value.
                statusEventHandlers[value] = () => Debug.LogGameStates($"StatusManager - event, changed to: {value}");
            }
        }

        public T Status => status;

        public bool IsStatus(T checkStatus)
        {
            return status.Equals(checkStatus);
        }

        /// <summary>
        /// Setting the current status again is a no-op; otherwise the field is updated before
        /// handlers run, so the handlers see the new Status.
        /// </summary>
        public void SetStatus(T newStatus)
        {
            if (status.Equals(newStatus))
            {
                return;
            }

            Debug.LogGameStates($"StatusManager - Change from: {status} to: {newStatus}");
            status = newStatus;
            
            TriggerServerStatusEventHandlers(newStatus);
        }

        public void RegisterServerEventHandler(T eventType, Action eventHandler)
        {
            // A handler already in the invocation list is skipped, so registering it twice still
            // calls it once per change.
            if (statusEventHandlers[eventType] == null ||
                !statusEventHandlers[eventType].GetInvocationList().Contains(eventHandler))
            {
                statusEventHandlers[eventType] += eventHandler;
            }
        }

        public void UnregisterServerEventHandler(T eventType, Action eventHandler)
        {
            if (statusEventHandlers[eventType] != null)
            {
                statusEventHandlers[eventType] -= eventHandler;
            }
        }

        public bool IsInGameState()
        {
            // The type check boxes the status; for a T other than ClientStatusType, it logs an
            // error and returns false.
            if (status is ClientStatusType)
            {
                return status.Equals(ClientStatusType.StateGameStarted) || status.Equals(ClientStatusType.StatePlayerLoaded);
            }
            
            Debug.LogErrorGameStates($"Invalid type of status!!! {status}");
            return false;
        }

        public bool IsLoadingState()
        {
            if (status is ClientStatusType)
            {
                return status.Equals(ClientStatusType.StateGameStartLoading);
            }
            
            Debug.LogErrorGameStates($"Invalid type of status!!! {status}");
            return false;
        }

        public bool IsInFinishGameState()
        {
            if (status is ClientStatusType)
            {
                return status.Equals(ClientStatusType.StateGameFinished);
            }
            
            Debug.LogErrorGameStates($"Invalid type of status!!! {status}");
            return false;
        }

        public bool IsGamePaused()
        {
            // There is no type check here: for another enum type, Equals against a
            // ClientStatusType value is false, so nothing is logged.
            return status.Equals(ClientStatusType.StateGamePaused);
        }

        private void TriggerServerStatusEventHandlers(T eventType)
        {
            statusEventHandlers[eventType]?.Invoke();
        }
    }
}

/*
 * Watches a fixed set of objects for state changes by wrapping each one in a ChangeWatcher built
 * from a state getter and a callback. CheckChanges polls the watchers in list order, and changes
 * come out through OnChange as the object together with its new state.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.UI.Common
{
    public class ArrayChangeWatcher<T1, T2> where T2: IEquatable<T2>
    {
        public event Action<T1, T2> OnChange;

        private readonly List<ChangeWatcher<T2>> watchers = new List<ChangeWatcher<T2>>();

        public ArrayChangeWatcher(List<T1> monitoringObjects, Func<T1, T2> getStateForObject, Action<T1, T2> callbackOnChange)
        {
            // The constructor's callback becomes the first OnChange subscriber.
            OnChange += callbackOnChange;

            // The list is read only here, so objects added to it later are never watched.
            // monitoringObject is declared inside the loop, so each lambda captures its own
            // element.
            for (var i = 0; i < monitoringObjects.Count; i++)
            {
                var monitoringObject = monitoringObjects[i];
                var watcher = new ChangeWatcher<T2>(() => getStateForObject(monitoringObject),
                                                    newState => OnItemStateChanged(monitoringObject, newState));
                watchers.Add(watcher);
            }
        }

        public void CheckChanges()
        {
            for (int i = 0; i < watchers.Count; i++)
            {
                watchers[i].CheckChanges();
            }
        }

        private void OnItemStateChanged(T1 changedObject, T2 newState)
        {
            OnChange(changedObject, newState);
        }
    }
}

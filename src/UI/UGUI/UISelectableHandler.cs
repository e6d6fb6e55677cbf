/*
 * Shows one group of objects when selected and another when not, by toggling them opposite each
 * other. Awake applies the initial unselected state. After that, a change only happens through the
 * Selection setter.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI.UGUI
{
    public class UISelectableHandler : MonoBehaviour, IUISelectable
    {
        [SerializeField] private GameObject[] unselectedObjects;
        [SerializeField] private GameObject[] selectedObjects;
        
        private List<GameObject> selections = new List<GameObject>();
        public List<GameObject> Selections
        {
            get { return selections; }
        }
        
        private bool _selection = false;
        public virtual bool Selection
        {
            get { return _selection; }
            set
            {
                // Assigning the current value does nothing, so the objects are touched only on a
                // real change.
                if(_selection == value)
                    return;
                _selection = value;
                UpdateSelection();
            }
        }

        protected void Awake()
        {
            UpdateSelection();
        }

        /// <summary>
        /// Null array slots are skipped. Each remaining object is activated to match its group and
        /// recorded in selections.
        /// </summary>
        private void UpdateSelection()
        {
            for(int i = 0; i < unselectedObjects.Length; ++i)
            {
                if(unselectedObjects[i])
                {
                    unselectedObjects[i].SetActive(!Selection);
                    selections.Add(unselectedObjects[i]);
                }
            }

            for(int i = 0; i < selectedObjects.Length; ++i)
            {
                if(selectedObjects[i])
                {
                    selectedObjects[i].SetActive(Selection);
                    selections.Add(selectedObjects[i]);
                }
            }
        }
    }
}

/*
 * Holds a selectable preview's selection flag and copies each change into the "selection" bool of
 * an Animator on the same object, if there is one.
 */
using Debug = Core.Debug;
using Core.GameLogic.Guns;
using Core.Shared;
using Core.Shared.GameLogic.GameObjects;
using SolleTia.CharacterUpgrades;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;


namespace UI.UGUI
{
    public class EquipmentScrollablePreview : UIClickHandler, IUISelectable
    {
        private bool _selection;
        public virtual string CustomId { get; set; }

        public bool Selection
        {
            get
            {
                return _selection;
            }
            set
            {
                _selection = value;
                // The Animator is looked up on every set; without one, only the stored flag
                // changes.
                Animator animator = GetComponent<Animator>();
                if (animator != null)
                {
                    animator.SetBool("selection", _selection);
                }
            }
        }
    }
}

/*
 * Defines a weapon icon that toggles between two layouts, taking position and scale from entry 0
 * or 1 of its lists. ChangeWeapon raises its optional event, asks TutorialControlHandler to select
 * its weapon, and flips both itself and the linked next element, so the pair stays swapped.
 */
namespace ClientSideTutorials.Scripts.Tutorial.Elements
{
    using System.Collections.Generic;
    using UnityEngine;

    public partial class TutorialWeaponUIElement : MonoBehaviour
    {
        private int currentObjectsId;
        [SerializeField] private List<Transform> positions;
        [SerializeField] private List<Vector3> scales;
        [SerializeField] private TutorialWeaponUIElement nextWeaponElement;
        [SerializeField] private byte weaponId;
        [SerializeField] private string actionName;

        public void ChangeWeapon()
        {
            if (this.actionName != string.Empty)
            {
                TutorialEventsCtrl.SetEvent(this.actionName, true);
            }

            TutorialControlHandler.Instance.SetWeapon(this.weaponId, false);

            this.SwitchIcons();
            this.nextWeaponElement?.SwitchIcons();
        }

        public void SwitchIcons()
        {
            this.currentObjectsId = this.currentObjectsId == 0 ? 1 : 0;
            this.transform.position = this.positions[this.currentObjectsId].position;
            this.transform.localScale = this.scales[this.currentObjectsId];
        }

        /// <summary>
        /// Sets the index to 1 so the following toggle lands on layout 0.
        /// </summary>
        public void SetDefaultIcon()
        {
            this.currentObjectsId = 1;
            this.SwitchIcons();
        }
    }
}

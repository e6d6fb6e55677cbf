/*
 * Mirrors the ammo count of the gun last handed to SwitchActionGun into a UI text, refreshing it
 * every frame.
 */
using Core.GameLogic.Guns;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Weapons
{
    public class AmmoLabel : MonoBehaviour
    {
        public static AmmoLabel instance;

        private IGun activeGun;

        [SerializeField]
        private Text ammoLabel;

        private void Awake()
        {
            instance = this;
        }

        public void SwitchActionGun(IGun newActiveGun)
        {
            activeGun = newActiveGun;
        }

        private void Update()
        {
            // Until a gun is assigned, the label keeps whatever text it already had.
            if (activeGun == null)
            {
                return;
            }

            ammoLabel.text = activeGun.AmmoCount.ToString();
        }
    }
}

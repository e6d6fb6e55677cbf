/*
 * Drives the armory's gun view. ShowGun turns a gun class name into its inventory gun model and
 * prototype, and returns early when the name is null or empty. AnimationScale shows or hides the
 * view by running every assigned scale tween, either up to full size or back down to zero.
 */
using SolleTia.BackEnd.Inventory;
using Shared.Core.PlayerGuns;
using UnityEngine;

namespace UI.UGUI
{
    public class ArmoryGunRTCtrl:MonoBehaviour
    {
        public Transform heavyGunPos, mediumGunPos, shotgunGunPos, meeleGunPos;
        public ScaleTweenerReplace []scaleTweens;

        GameObject gunObj;

        public void ShowGun(string gunClass)
        {
            if(gunObj!=null)
            {
                Core.Debug.LogError("REMOVED CODE");
            }

            if(string.IsNullOrEmpty(gunClass)) return;


            var gunModel = PlayFabInventoryGuns.GetGunModelByPrototype(gunClass);

            GunPrototype gun = gunModel.prototype;

            Transform showPosition = transform;


            Core.Debug.Log("Тут была отрисовочка визуала оружия в армори");
        }

        /// <summary>
        /// Each tween is enabled first, then both ends are set. Showing from a current scale of 0.4
        /// runs 0.4 to 1. Hiding from 0.6 sets the start to zero and the end to 0.6, then plays in
        /// reverse, so the scale runs from 0.6 down to 0.
        /// </summary>
        public void AnimationScale(bool show)
        {
            
            foreach (var ts in scaleTweens)
            {
                if(show)
                {
                    ts.enabled = true;
                    ts.SetStartToCurrentValue();
                    ts.to = Vector3.one;
                    ts.PlayForward();
                }else
                {
                    ts.enabled = true;
                    ts.@from=Vector3.zero;
                    ts.SetEndToCurrentValue();
                    ts.PlayReverse();
                }
            }
        }
    }
}

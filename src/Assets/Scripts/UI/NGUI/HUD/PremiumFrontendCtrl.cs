/*
 * Plays either the default or the premium particle effect depending on whether the logged-in user
 * has premium. Awake subscribes to login, premium-change, purchase and logout events and picks the
 * first effect. Later events route through UpdateParticle, which switches effects and plays the
 * alert effect when premium turns on.
 */
using SolleTia.BackEnd;
using UnityEngine;

namespace Assets.Scripts.UI.NGUI.HUD
{
    public class PremiumFrontendCtrl : MonoBehaviour
    {
        public ParticleSystem defaultFx;
        public ParticleSystem premiumFx;
        public ParticleSystem premiumAlertFx;

        /// <summary>
        /// Static, so every instance of this component shares the flag, and it outlives any single
        /// instance.
        /// </summary>
        static bool hasPremium = false;

        void Awake()
        {
            PlayFabCtrl.onLoadBasic += OnLogin;
            PlayFabLoginCtrl.onLogOut += OnLogOut;
            PlayFabPremiumCtrl.onChange += OnLogin;
            PlayFabPremiumCtrl.onBuy += OnBuyPrem;


            if (PlayFabCtrl.IsLogged)
            {
                hasPremium = PlayFabPremiumCtrl.UserHasPremium();

                if (hasPremium)
                    premiumFx.Play();
                else
                    defaultFx.Play();
            }
            else
            {
                hasPremium = false;
                defaultFx.Play();
            }
        }

        void OnDestroy()
        {
            PlayFabCtrl.onLoadBasic -= OnLogin;
            PlayFabPremiumCtrl.onChange -= OnLogin;
            PlayFabPremiumCtrl.onBuy -= OnBuyPrem;
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
        }

        void OnLogin() { UpdateParticle(); }

        void OnLogOut()
        {
            defaultFx.Play();
            premiumFx.Stop();
            hasPremium = false;
        }

        void UpdateParticle()
        {
            var _hasPremium = PlayFabPremiumCtrl.UserHasPremium();

            // Effects change only when the status actually flips, so repeated login or change
            // events do not restart them.
            if (hasPremium == _hasPremium) return;

            hasPremium = _hasPremium;

            if (hasPremium)
            {
                defaultFx.Stop();
                premiumFx.Play();
                premiumAlertFx.Play();
            }
            else
            {
                defaultFx.Play();
                premiumFx.Stop();
            }
        }

        void OnBuyPrem() { premiumAlertFx.Play(); }
    }
}

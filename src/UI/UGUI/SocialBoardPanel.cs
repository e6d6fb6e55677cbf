/*
 * Picks which social logos and video buttons are visible from the build configuration once, in
 * Awake. The primary logo pair shows the vk object only in the Russian build, and the secondary
 * pair does the opposite. The back button pops the current window. Both social buttons open the
 * same fixed page through Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class SocialBoardPanel : MonoBehaviour
    {
        public GameObject vklogoObject;
        public GameObject facebookLogoObject;

        public GameObject vkSecondarylogoObject;
        public GameObject facebookSecondaryLogoObject;

        public GameObject youtubeRuButtonObject;
        public GameObject youtubeDefaultButtonObject;

        private static string FACEBOOK_URL = "https://www.facebook.com/SampleGamePage/";

        void Awake()
        {
            bool isRU = SettingsCtrl.CurrentBuildConfiguration() == SettingsCtrl.BuildConfiguration.RussianBuild;
            vklogoObject.SetActive(isRU);
            facebookLogoObject.SetActive(!isRU);
            // The secondary pair is inverted relative to the primary pair, so each build shows one
            // logo of each kind.
            vkSecondarylogoObject.SetActive(!isRU);
            facebookSecondaryLogoObject.SetActive(isRU);
            youtubeRuButtonObject.SetActive(isRU);
            youtubeDefaultButtonObject.SetActive(!isRU);
        }

        protected void OnEnable()
        {
        }

        protected void OnDisable()
        {
        }


        public void OnPressBackButton()
        {
            WindowManager.PopCurrentPanel();
        }

        public void OnPressSocialButton()
        {
            Application.OpenURL(FACEBOOK_URL);
        }

        /// <summary>
        /// Opens the same page as the primary button.
        /// </summary>
        public void OnPressSocialSecondaryButton()
        {
            Application.OpenURL(FACEBOOK_URL);
        }
    }
}

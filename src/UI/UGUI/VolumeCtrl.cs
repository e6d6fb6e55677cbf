/*
 * Drives AudioMixer volumes from sliders and PlayerPrefs. In loading mode it only applies each
 * stored value listed in paramNames at Start. Otherwise it shows the stored value of paramName on
 * its Slider, applies slider changes and saves prefs on disable. Values are linear factors with a
 * default of 1, converted to decibels. The fx volume is also mirrored to a second mixer parameter
 * and to a static cache read through fxVolume.
 */
#region

using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

#endregion

namespace UI.UGUI
{
    public class VolumeCtrl : MonoBehaviour
    {
        public const string FX_VOLUME_NAME = "fxVolume";
        public const string IN_GAME_EFFECTS_VOLUME_NAME = "mutedEffectsVolume";
        private static bool fxLoaded;
        private static float fxGlobalVolume = 1.0f;

        /// <summary>
        /// Reads the stored fx value on first access only. After that, SetValue keeps the cache
        /// current.
        /// </summary>
        public static float fxVolume
        {
            get
            {
                if (!fxLoaded)
                {
                    fxLoaded = true;
                    fxGlobalVolume = PlayerPrefs.GetFloat(FX_VOLUME_NAME, 1);
                }

                return fxGlobalVolume;
            }
        }

        private Slider slider;
        public AudioMixer mixer;

        public string paramName;

        public bool loadingMode;

        public string[] paramNames;

        [UsedImplicitly]
        private void Start()
        {
            if (!loadingMode)
            {
                return;
            }

            foreach (var item in paramNames)
            {
                SetValue(item, PlayerPrefs.GetFloat(item, 1));
            }
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            if (slider == null)
            {
                slider = GetComponent<Slider>();
            }

            if (loadingMode)
            {
                return;
            }

            // Missing prefs default to 1, which is full volume, or 0 dB.
            slider.value = PlayerPrefs.GetFloat(paramName, 1);
            // Pushes the restored value to the mixer each time the control is enabled.
            OnValueChanged();
        }

        private void OnDisable()
        {
            if (loadingMode)
            {
                return;
            }

            PlayerPrefs.Save();
        }

        public void OnValueChanged()
        {
            SetValue(paramName, slider.value);
        }

        private void SetValue(string valueName, float value)
        {
            // Converts linear to dB as 40·log10(value). For example, 1 gives 0 dB and 0.5 gives
            // about −12 dB, and 0 or below is clamped to 0.001, which gives −120 dB. The raw
            // linear value is what is stored in prefs.
            mixer.SetFloat(valueName, Mathf.Log10(value <= 0.0f ? 0.001f : value) * 40);
            PlayerPrefs.SetFloat(valueName, value);

            // The fx setting also drives the in-game effects parameter and refreshes the static
            // cache, so fxVolume reflects it without reading prefs again.
            if (FX_VOLUME_NAME.Equals(valueName))
            {
                mixer.SetFloat(IN_GAME_EFFECTS_VOLUME_NAME, Mathf.Log10(value <= 0.0f ? 0.001f : value) * 40);
                fxLoaded = true;
                fxGlobalVolume = value;
            }
        }
    }
}

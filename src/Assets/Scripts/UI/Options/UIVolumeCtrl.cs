/*
 * Links a volume slider, or a list of saved parameters, to AudioMixer parameters and persists
 * linear 0–1 values in PlayerPrefs. In loading mode, Start applies every saved value in
 * paramNames; otherwise the slider is loaded on enable and the prefs are saved on disable. The FX
 * volume is also cached statically for code that reads fxVolume.
 */
namespace Assets.Scripts.UI.Options
{
	using UnityEngine;
	using UnityEngine.Audio;
	using UnityEngine.UI;

	public class UIVolumeCtrl : MonoBehaviour 
	{
		public const string FX_VOLUME_NAME = "fxVolume";
		public const string IN_GAME_EFFECTS_VOLUME_NAME = "mutedEffectsVolume";
		public AudioMixer mixer;
		public string paramName;
		public bool loadingMode = false;
		public string[] paramNames;
		[SerializeField]
		Slider slider;

		static bool fxLoaded = false;
		private static float fxGlobalVolume = 1f;

		public static float fxVolume
		{
			get
			{
				// The pref is read once, defaulting to 1, and later SetValue calls keep the cache
				// current.
				if(!fxLoaded) 
				{
					fxLoaded = true;
					fxGlobalVolume = PlayerPrefs.GetFloat(FX_VOLUME_NAME,1);
				}
				return fxGlobalVolume;
			}
		}

		void Start()
		{
			if (loadingMode == true) 
			{
				foreach(string str in paramNames)
				{
					SetValue(str, PlayerPrefs.GetFloat(str, 1f));
				}
			}
		}

		void OnEnable()
		{
			if (loadingMode == false) 
			{
				slider.value = PlayerPrefs.GetFloat (paramName, 1f);
				OnValueChanged ();
			}
		}

		void OnDisable()
		{
			if (loadingMode == false) 
			{
				PlayerPrefs.Save ();
			}
		}

		public void OnValueChanged()
		{
			SetValue(paramName, slider.value);
		}

		void SetValue(string valueName, float value)
		{
			// Converts the linear value to decibels as log10(v)*40: 0.5 gives about -12 dB, 1
			// gives 0 dB, and 0 is clamped to 0.001, giving -120 dB.
			mixer.SetFloat (valueName, Mathf.Log10(value <= 0 ? 0.001f : value) * 40);
			PlayerPrefs.SetFloat (valueName, value);

			if(valueName == FX_VOLUME_NAME)
			{
				mixer.SetFloat (IN_GAME_EFFECTS_VOLUME_NAME, Mathf.Log10(value <= 0 ? 0.001f : value) * 40);
				fxLoaded = true;
				fxGlobalVolume = value;
			}
		}
	}
}

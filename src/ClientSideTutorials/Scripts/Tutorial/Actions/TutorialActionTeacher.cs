/*
 * Shows a localized teacher message with optional voice audio when the step starts, or clears the
 * teacher text when ForceClear is set. The clip is the first localizedSound entry matching the
 * current language, falling back to Sound. The message is shown only when text or a clip remains,
 * either persistently or for Duration seconds.
 */
using System.Collections.Generic;
using Tutorial.UGUI;
using UI.UGUI;
using UnityEngine;
using Localization = UI.UGUI.Localization;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
	public class TutorialActionTeacher : TutorialAction
	{
        public string Text = string.Empty;
		public List<LocalizedAudio> localizedSound = new List<LocalizedAudio>();
		public AudioClip Sound;
        public float Duration = 5f;

        public bool ForceOverride = true;
        public bool PersistentMessage;
        public bool ForceClear;
        
        [System.Serializable]
        public class LocalizedAudioClip
        {
            [SerializeField] protected UnityEngine.AudioClip defaultAudioClip;
            [SerializeField] protected List<LocalizedAudio> localizedAudioClips;
            public UnityEngine.AudioClip GetAudioClipForCurrentLocale()
            {
                return GetAudioClipForLocale(SettingsCtrl.GetCurrentLocalizationLanguage());
            }
            public UnityEngine.AudioClip GetAudioClipForLocale(SettingsCtrl.LocalizationLanguage locale)
            {
                foreach (var localizedAudio in localizedAudioClips)
                {
                    if (localizedAudio.Language == locale)
                    {
                        return localizedAudio.AudioClip;
                    }
                }
                return defaultAudioClip;
            }
        }

        [System.Serializable]
        public struct LocalizedAudio
        {
            public SettingsCtrl.LocalizationLanguage Language;
            public AudioClip AudioClip;
        }

        UnityEngine.AudioClip LocalizedSoundResource()
        {
            // The loop variable shares the field's name; the list walked is the field. Returns
            // null when no entry matches the current language.
            foreach (var localizedSound in localizedSound)
            {
                if (localizedSound.Language == SettingsCtrl.GetCurrentLocalizationLanguage())
                {
                    return localizedSound.AudioClip;
                }
            }
            return null;
        }

		public override void StartAction()
		{
			if(ForceClear)
			{
				UGUITutorialCtrl.ClearTeacherText();
				// Clearing ends the step here; text and sound are ignored.
				return;
			}
			
			AudioClip finalSound = LocalizedSoundResource();
			finalSound = finalSound != null ? finalSound : Sound;
			
			string finalText = Localization.Get(Text);

			// An empty localized text with no clip shows nothing.
			if (!string.IsNullOrEmpty(finalText) || finalSound != null)
			{
			
				if(PersistentMessage)
				{
					UGUITutorialCtrl.AddTeacherText(finalText, finalSound, ForceOverride);
				}
				else
				{
					UGUITutorialCtrl.AddTeacherText(finalText, Duration, finalSound, ForceOverride);
				}
			}
		}
		
		void OnDestroy()
		{
			// Drops the clip references this component holds.
			Sound = null;
			localizedSound.Clear();
		}
	}
}

/*
 * Tutorial action that carries teacher-message settings: text, duration, a sound with per-language
 * variants, and override flags. When started it acts only if forceClear is set, and then clears
 * the current teacher message.
 */
namespace Tutorial.UGUI {
    using System.Collections.Generic;
    using ClientSideTutorials.Scripts.Tutorial.Actions;
    using UnityEngine;

    public class UGUITutorialActionTeacher : TutorialAction {
        public string text = string.Empty;
        public AudioClip sound;
        public bool persistentMessage;
        public float duration = 5.0f;
        public bool forceClear;
        public bool foreceOverride = true;
        /// <summary>
        /// Searched in order by LocalizedSoundResource; the first entry for the current language
        /// wins.
        /// </summary>
        public List<LocalizedAudio> localizedSound = new List<LocalizedAudio>();

        public override void StartAction() {
            if (forceClear) {
                UGUITutorialCtrl.ClearTeacherText();
            }
        }

        /// <summary>
        /// Returns null when no entry matches. Unlike LocalizedAudioClip, it has no default clip to
        /// fall back on.
        /// </summary>
        private AudioClip LocalizedSoundResource() {
            foreach(LocalizedAudio localizedResource in this.localizedSound) {
                if(localizedResource.language == SettingsCtrl.GetCurrentLocalizationLanguage()) {
                    return localizedResource.audioClip;
                }
            }
            return null;
        }

        private void OnDestroy()
        {
            this.sound = null;
            this.localizedSound.Clear();
        }

        [System.Serializable]
        public struct LocalizedAudio {
            public SettingsCtrl.LocalizationLanguage language;
            public AudioClip audioClip;
        }

        /// <summary>
        /// Pairs a default clip with per-language overrides. The override list is searched in
        /// order, the first entry with a matching language wins, and defaultAudioClip is returned
        /// when none matches.
        /// </summary>
        [System.Serializable]
        public class LocalizedAudioClip {
            [SerializeField]
            protected AudioClip defaultAudioClip;
            [SerializeField]
            protected List<LocalizedAudio> localizedAudioClips;

            public AudioClip GetAudioClipForCurrentLocale() {
                return this.GetAudioClipForLocale(SettingsCtrl.GetCurrentLocalizationLanguage());
            }

            public AudioClip GetAudioClipForLocale(SettingsCtrl.LocalizationLanguage locale) {
                foreach(LocalizedAudio audio in this.localizedAudioClips) {
                    if(audio.language == locale) {
                        return audio.audioClip;
                    }
                }
                return this.defaultAudioClip;
            }
        }
    }
}

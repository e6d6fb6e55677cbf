/*
 * Shows a teacher message, an optional voice clip, or both when its step starts, or clears the
 * teacher text when forceClear is set. The clip comes from localizedSound for the current
 * language, and falls back to sound when no entry matches. useSound turns off audio from either
 * source. A persistent message and a timed message, which lasts duration seconds, go to different
 * NGUITutorialCtrl.AddTeacherText overloads. The nested LocalizedAudioClip type uses the same
 * lookup, with its own default clip and its own useSound switch.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UI.UGUI;

public class TutorialAction_Teacher : ClientSideTutorials.Scripts.Tutorial.Actions.TutorialAction
{
    [Serializable]
    public struct LocalizedAudio
    {
        public SettingsCtrl.LocalizationLanguage language;
        public AudioClip audioClip;
    }
    [Serializable]
    public class LocalizedAudioClip
    {
        [SerializeField]
        protected AudioClip defaultAudioClip;
        [SerializeField]
        protected List<LocalizedAudio> localizedAudioClips;
        [SerializeField]
        private bool useSound = true;
        public AudioClip GetAudioClipForCurrentLocale()
        {
            return GetAudioClipForLocale(SettingsCtrl.GetCurrentLocalizationLanguage());
        }
        /// <summary>
        /// Returns null whenever useSound is off, before any list lookup.
        /// </summary>
        public AudioClip GetAudioClipForLocale(SettingsCtrl.LocalizationLanguage locale)
        {
            if (!useSound)
                return null;
            // The first entry for the locale wins, so later duplicates are ignored; with no match
            // the default clip is returned.
            foreach (var localizedClip in localizedAudioClips)
            {
                if (localizedClip.language == locale)
                {
                    return localizedClip.audioClip;
                }
            }
            return defaultAudioClip;
        }
    }
    public AudioClip sound;

    [SerializeField]
    private bool useSound = true;
    public List<LocalizedAudio> localizedSound = new List<LocalizedAudio>();
    public bool persistentMessage;
    public bool forceClear;
    public string text = string.Empty;
    public float duration = 5f;
    public bool foreceOverride = true;

    /// <summary>
    /// Drops the clip references held by this component when it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        sound = null;
        localizedSound.Clear();
    }
    public override void StartAction()
    {
        if (forceClear)
        {
            NGUITutorialCtrl.ClearTeacherText();
        } else
        {
            AudioClip audioClip = LocalizedSoundResource();
            // The fallback runs before the useSound check below, so turning useSound off drops the
            // plain sound clip as well.
            audioClip = audioClip != null ? audioClip : sound;
            var localizedText = Localization.Get(text, true);
            if (!useSound)
            {
                audioClip = null;
            }

            // A message is skipped only when the text is empty and there is no clip. Empty text
            // with a clip still produces an audio-only message.
            if (!string.IsNullOrEmpty(localizedText) || audioClip != null)
            {
                if (persistentMessage)
                {
                    NGUITutorialCtrl.AddTeacherText(localizedText, audioClip, foreceOverride);
                }
                else
                {
                    NGUITutorialCtrl.AddTeacherText(localizedText, duration, audioClip, foreceOverride);
                }
            }
        }

    }
    /// <summary>
    /// Returns null when nothing matches or when sound is off, which lets StartAction fall back to
    /// sound.
    /// </summary>
    private AudioClip LocalizedSoundResource()
    {
        if (!useSound)
            return null;
        var currentLanguage = SettingsCtrl.GetCurrentLocalizationLanguage();
        foreach (var s in localizedSound)
        {
            if (s.language == currentLanguage)
                return s.audioClip;
        }
        return null;
    }
}

/*
 * Pooled animation item that releases itself. Hide waits animationTime in real seconds, unaffected
 * by Time.timeScale, then raises OnNeedRelease so its owner can take it back.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Extensions;
using Assets.Scripts.UI.Patterns;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Progress
{
    public class UIWaterChangeAnimation : MonoBehaviour, IAutoReleasable<UIWaterChangeAnimation>
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private Image icon;

        [SerializeField]
        private Sprite waterFromPlayer;

        [SerializeField]
        private Sprite waterFromCapturePoint;

        [SerializeField]
        private Sprite waterFromMonster;

        [SerializeField]
        private Sprite defaultIcon;

        [SerializeField]
        private float animationTime = 2f;

        /// <summary>
        /// UsedImplicitly tells JetBrains analyzers this member is used through a path they cannot
        /// see, so it is not flagged.
        /// </summary>
        [UsedImplicitly]
        public IEnumerator Hide()
        {
            Debug.LogError("REMOVEDD");
            yield return new WaitForSecondsRealtime(animationTime);
            OnNeedRelease.SafeInvoke(this);
        }

        public event Action<UIWaterChangeAnimation> OnNeedRelease;
    }
}

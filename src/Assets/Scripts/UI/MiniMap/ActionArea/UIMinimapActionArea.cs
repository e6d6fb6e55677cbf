/*
 * Clickable minimap area that can blink its icon in an endless fade loop and reports clicks
 * through OnClicked, passing itself as the argument.
 */
using System;
using System.Collections;
using Assets.Scripts.UI.Effects;
using Assets.Scripts.UI.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.MiniMap.ActionArea
{
    public class UIMinimapActionArea : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private int id;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private RectTransform actionIconPosition;
        [SerializeField]
        private GameObject ownerActionArea;
        [SerializeField]
        private string ownerActionName;

        private float showTime;
        private float hideTime;
        private ITeamContainer ownerTeamContainer;
        private UIMiniMapActionIcon actionIcon;

        public event Action<UIMinimapActionArea> OnClicked;

        public int Id => id;

        public void Initialize(float blinkTime, UIMiniMapActionIcon actionIcon)
        {
            Debug.LogError("REMOVEDD");
            
            this.actionIcon = actionIcon;
            // The blink period is split evenly: 1.0 gives 0.5 s to fade in and 0.5 s to fade out,
            // and the icon starts fully transparent.
            showTime = blinkTime / 2;
            hideTime = blinkTime / 2;
            icon.SetAlpha(0);
        }

        private void OnDestroy()
        {
        }

        public void StartBlinking()
        {
            // Each call starts another endless loop, so calling twice without StopBlinking runs
            // two loops on the same icon.
            StartCoroutine(StartBlinkingCoroutine());
        }

        public void StopBlinking()
        {
            // Stopping all coroutines can end the blink loop mid-fade, so alpha is forced back to
            // 0 afterwards.
            StopAllCoroutines();
            icon.SetAlpha(0);
        }

        private IEnumerator StartBlinkingCoroutine()
        {
            while (true) 
            {
                yield return StartCoroutine(UIEffects.Show(icon, showTime, null));
                yield return StartCoroutine(UIEffects.Hide(icon, hideTime, null));
            }
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            OnClicked.SafeInvoke(this);
        }
    }
}

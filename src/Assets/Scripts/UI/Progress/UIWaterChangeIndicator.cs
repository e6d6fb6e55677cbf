/*
 * Water change indicator built on the player-related base, with inspector timings for a text
 * popup. ShowText shows a signed amount, holds it, then hides it.
 */
using System;
using System.Collections;
using Core.Shared.GameLogic.GameModes.WaterDefence;
using Assets.Scripts.UI.Effects;
using Assets.Scripts.UI.Patterns;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Progress
{
    public class UIWaterChangeIndicator : UIPlayerRelatedMonoBehaviour
    {
        [SerializeField]
        private bool isAllyIndicator;

        [SerializeField]
        private Text changeValue;

        [SerializeField]
        private UIWaterChangeAnimation waterAnimationPrefab;
        private MonoBehaviourPool<UIWaterChangeAnimation> waterAnimation;

        [SerializeField]
        private float showingTime = 0.1f;
        [SerializeField]
        private float showTime = 0.3f;
        [SerializeField]
        private float hiddingTime = 0.1f;

        protected override void OnDestroy()
        {
            Debug.LogError("REMOVED");
        }

        /// <summary>
        /// The sign comes from the value and the magnitude from Math.Abs: 5 shows "+5", -3 shows
        /// "-3" and 0 shows "-0". Each fade runs as a nested coroutine and is awaited, so show,
        /// hold and hide happen in sequence, with the hold measured in real time.
        /// </summary>
        private IEnumerator ShowText(int value)
        {
            changeValue.text = (value > 0 ? "+" : "-") + Math.Abs(value);

            yield return StartCoroutine(changeValue.Show(showingTime));

            yield return new WaitForSecondsRealtime(showTime);


            yield return StartCoroutine(changeValue.Hide(hiddingTime));
        }

        protected override void OnDestroyLocalPlayer()
        {

        }
    }
}
